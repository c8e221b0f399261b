namespace Game.Code.Core.Content.Places
{
    /// <summary>
    /// Where the player's egg stands in a place. The anchor awakened last wins; none is ever
    /// created, so a place without one parks the egg off screen.
    /// </summary>
    public class PositionForMyEgg : MonoSingleton<PositionForMyEgg>
    {
        private void Awake()
        {
            _instance = this;
        }
    }
}
