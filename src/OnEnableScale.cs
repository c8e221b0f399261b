using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Spawners;
using Independent;
using UnityEngine;

/// <summary>
/// Grows from the current scale to one when enabled, and shrinks to zero on Close, then
/// deactivates. Open activates, and the grow comes from OnEnable, or from Open itself while a
/// close is still running.
/// </summary>
public class OnEnableScale : MonoBehaviour
{

    CoroutineInstance In, Out;

    protected virtual void OnOpen()
    {
        // Stops any running tween so two never fight over the scale.
        CancelAll();
        In = MonoSingletonPersistent<Ease>.Instance.Vector3(transform.localScale, Vector3.one, 0.5f, EaseType.InOut, UpdateScale);
    }

    protected virtual void OnClose()
    {
        CancelAll();
        Out = MonoSingletonPersistent<Ease>.Instance.Vector3(transform.localScale, Vector3.zero, 0.5f, EaseType.InOut, UpdateScale, () =>
        {
            gameObject.SetActive(false);
        });
    }

    private void UpdateScale(Vector3 scale)
    {
        // Unity's null check is true once the object is destroyed, so a tween that outlives it
        // leaves the transform alone.
        if (this != null)
        {
            transform.localScale = scale;
        }
    }

    public void Close()
    {
        OnClose();
    }

    public void Open()
    {
        // Still active during a close, so OnEnable will not fire: the grow starts here.
        if (gameObject.activeSelf)
        {
            OnOpen();
        }
        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        OnOpen();
    }

    private void CancelAll()
    {
        if (In != null) In.Stop();
        if (Out != null) Out.Stop();
    }
}
