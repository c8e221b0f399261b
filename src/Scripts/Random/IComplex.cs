/*
 * Indexable, enumerable sequence that also exposes an IsArray flag.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game.Code.Scripts.Random
{
    public interface IComplex<T> : IEnumerable<T>
    {
        bool IsArray { get; }
        T this[int index] { get; set; }
    }
}
