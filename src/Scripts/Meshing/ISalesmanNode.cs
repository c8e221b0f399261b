using UnityEngine;

namespace Game.Code.Scripts.Meshing
{
    /// <summary>
    ///     Nodes that can be added to Paths
    /// </summary>
    public interface ISalesmanNode
    {
        /// <summary>
        ///     Gets the position.
        /// </summary>
        /// <value>The position.</value>
        /// You SHOULD implement this as a property with only getter that simply returns the instanceTransform's position
        Vector3 Position { get; }
    }
}
