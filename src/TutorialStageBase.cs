/*
 * Base for tutorial stages. Subclasses subscribe to events in Initialize and call Exit, which
 * reports completion to TutorialManager.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TutorialStageBase : MonoBehaviour
{
    public int ID;
    public bool IsCompleted;

    public virtual void Initialize() {
        
    }

    protected virtual void Exit() {
        TutorialManager.instance.OnCompletedStage(this);
    }

    protected virtual void Enter() {
        
    }
}
