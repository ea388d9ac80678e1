/*
 * Gives component T static access to a single instance through UnitySinglenton<T>, registering in
 * Awake and unregistering in OnDestroy unless a subclass overrides isSinglentonObject to return
 * false.
 */
using UnityEngine;

public abstract class SinglentonMonoBehaviour<T> : MonoBehaviour, ISinglentonMonoBehaviour where T : MonoBehaviour
{
    public static T instance { get { return UnitySinglenton<T>.GetSinglenton(); } }
    public static T InstanceIfExist { get { return UnitySinglenton<T>.GetSinglenton(false); } }

    public static void ActivateSinglentonInstance()
    {
        UnitySinglenton<T>.GetSinglenton();
    }

    public virtual bool isSinglentonObject { get { return true; } }
    
    protected virtual void Awake()
    {
        // Subclass overrides of Awake and OnDestroy must call base for registration to happen.
        if(isSinglentonObject)
            UnitySinglenton<T>._Awake(this as T);
    }

    protected virtual void OnDestroy()
    {
        if(isSinglentonObject)
            UnitySinglenton<T>._Destroy();
    }
}
