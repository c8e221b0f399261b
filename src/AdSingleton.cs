/// <summary>
/// Persistent singleton whose Awake only runs the base class's Awake.
/// </summary>
public class AdSingleton : MonoSingletonPersistent<AdSingleton> {

    protected override void Awake() {
       base.Awake();
    }
}
