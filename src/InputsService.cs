/*
 * Shares one IA_Player input instance through a static property that creates and enables it on
 * first access, and switches which of its action maps are enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public static class InputsService
{
    private static IA_Player PlayerInputsInstance;
    
    public static IA_Player PlayerInputs {
        get
        {
            if (PlayerInputsInstance == null){
                PlayerInputsInstance = new IA_Player();
                PlayerInputsInstance.Enable();
            }
            return PlayerInputsInstance;
        }
    }
    
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void OnSubsystemRegistration()
    {
        //Reload InputsService when the play mode starts
        PlayerInputsInstance = null;
    }
    
    public static void ChangeContext(string newContextName, bool bDisableOthers = true)
    {
        InputActionMap newContext = PlayerInputs.asset.FindActionMap(newContextName, false);
        if (newContext == null)
        {
            Debug.LogError($"Action map {newContextName} not found in PlayerInputs asset, change context aborted.");
            return;
        }
        
        if (bDisableOthers)
        {
            // Disabling the whole asset first leaves the named map as the only enabled one; with
            // bDisableOthers false, every other map keeps its current state.
            PlayerInputs.Disable();
        }
        
        newContext.Enable();
    }

    public static void DisablePlayerInputs()
    {
        // The null-conditional means a call made before PlayerInputs has ever been read does
        // nothing, and no instance is created.
        PlayerInputsInstance?.Disable();
    }

    public static void EnablePlayerInputs()
    {
        PlayerInputsInstance?.Enable();
    }
}
