/*
 * Lets the player talk to an NPC while standing in its trigger: entering subscribes ShowDialogue
 * to the shared PrimaryUse action, and leaving unsubscribes it. ShowDialogue freezes the player's
 * movement and rotation and hands over this NPC's texts with OnDialogueEndEvent as the end
 * callback. The player calls that callback after the last page, which gives control back and
 * raises OnDialogueEnd with the AtDialogueEnd asset. GiveMoneyToPlayer can be wired to that event
 * and pays out only once per NPC.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class PNJ : MonoBehaviour
{
    [SerializeField] protected EndDialogueSO AtDialogueEnd;
    [SerializeField] protected List<string> DialogueTexts;
    [SerializeField] protected UnityEvent<EndDialogueSO> OnDialogueEnd;
    protected PlayerCharacter playerInCollider;
    protected bool bIsDialogueActive = false;
    protected bool bIsTakeReward = false;
    
    private void OnTriggerEnter(Collider other)
    {
        // The pattern match skips colliders that have no PlayerCharacter, and the bool check skips
        // one that has been destroyed.
        if (other.GetComponent<PlayerCharacter>() is PlayerCharacter player && player)
        {
            playerInCollider = player;
            InputsService.PlayerInputs.Common.PrimaryUse.performed +=  ShowDialogue;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerCharacter>() is PlayerCharacter player && player)
        {
            playerInCollider = null;
            InputsService.PlayerInputs.Common.PrimaryUse.performed -= ShowDialogue;
        }
    }

    private void OnDestroy()
    {
        // The input action is static and outlives this object, so the handler has to be removed
        // here or a press after destruction would call into a dead NPC.
        InputsService.PlayerInputs.Common.PrimaryUse.performed -= ShowDialogue;
    }

    protected virtual void ShowDialogue(InputAction.CallbackContext ctx)
    {
        // This guard keeps repeated presses from stacking another end callback on the player, and a
        // player destroyed inside the trigger (at a restart), which sends no exit, from being talked to.
        if (bIsDialogueActive || !playerInCollider)
        {
            return;
        }
        
        playerInCollider.SetCanMove(false);
        playerInCollider.SetCanRotate(false);
        playerInCollider.SetDialogueTexts(DialogueTexts, OnDialogueEndEvent);
        bIsDialogueActive = true;
    }
    
    protected void OnDialogueEndEvent()
    {
        playerInCollider.SetCanMove(true);
        playerInCollider.SetCanRotate(true);
        
        bIsDialogueActive = false;
        
        OnDialogueEnd?.Invoke(AtDialogueEnd);
    }

    public void GiveMoneyToPlayer(EndDialogueSO DialogueEnd)
    {
        // Nothing in this class resets bIsTakeReward, so talking again gives no more money.
        if (bIsTakeReward)
        {
            return;
        }
        
        GameManager.Instance.AddMoneyToPlayer(DialogueEnd.moneyAmount);
        bIsTakeReward = true;
    }

    protected void DefaultDialogueEnd()
    {
        playerInCollider.SetCanMove(true);
        playerInCollider.SetCanRotate(true);
        bIsDialogueActive = false;
    }
}
