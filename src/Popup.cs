/*
 * Base popup: Init rejects a null Metadata by returning false, otherwise succeeds; subclasses call
 * it first.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    [SerializeField] protected AudioClip openingSound;

    public virtual bool Init(Metadata metadata)
    {
        if(null == metadata)
        {
            return false;
        }
        
        if(metadata["sound"] != null)
        {
        }
        
        return true;
    }
    
    public virtual void UpdateDisplay()
    {
    }
}
