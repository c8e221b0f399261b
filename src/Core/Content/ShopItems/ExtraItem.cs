namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// An extra of the egg shop; its id is its sprite id in the egg's collection.
    /// </summary>
    public class ExtraItem : ShopItem
    {
    }
}
