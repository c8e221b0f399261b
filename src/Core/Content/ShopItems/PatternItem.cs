namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// A pattern of the egg shop; its id is its sprite id in the egg's collection.
    /// </summary>
    public class PatternItem : ShopItem
    {
    }
}
