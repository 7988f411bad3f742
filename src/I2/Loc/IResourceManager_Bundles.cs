/*
 * Declares an interface for loading a typed UnityEngine.Object from a bundle path.
 */
using UnityEngine;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        T LoadFromBundle<T> ( string path ) where T : Object;
    }
}
