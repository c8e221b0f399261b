namespace Game.Code.Core.AppData
{
    /// <summary>
    /// The egg-shop steps of Tutorial.CurrentState, the counter Tutorial.TutorialPhase also names.
    /// </summary>
    public static class TutorialState
    {
        public const int AccessShop = 1;
        public const int PickUnderwear = 2;
        public const int SelectContent = 3;
    }
}
