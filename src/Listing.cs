using UnityEngine;

/// <summary>
/// Base row type; lister is set by Lister.list when the row is created.
/// </summary>
public class Listing : MonoBehaviour
{
    /// <summary>
    /// This is used when doing things that require the reference of what Lister it came from. 
    /// Usually because wanting to reflash whatever list it resides at.
    /// </summary>
    public Lister lister;

    /// <summary>
    /// Set relevant information for graphical representation.
    /// </summary>
    public virtual void Set() { }
}
