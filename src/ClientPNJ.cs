using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class ClientPNJ : PNJ
{
    [SerializeField]
    protected List<string> GetDrogueTexts;
    
    [field: SerializeField]
    public string ClientLocateHint { get; private set; } = "none";

    private bool bActiveClient = false;

    /// <summary>
    /// Only an active client takes the goods; GameManager marks one client active per purchase.
    /// </summary>
    public void SetActiveClient(bool inActiveClient)
    {
        bActiveClient = inActiveClient;
    }

    protected override void ShowDialogue(InputAction.CallbackContext ctx)
    {
        // Ignores repeated interact presses while a dialogue is already running, and a player destroyed
        // inside the trigger.
        if (bIsDialogueActive || !playerInCollider)
            return;
        
        playerInCollider.SetCanMove(false);
        playerInCollider.SetCanRotate(false);
        
        // Both conditions are needed: holding goods near an inactive client gives the normal
        // dialogue.
        if (GameManager.Instance.PlayerHasDrogue() && bActiveClient)
        {
           playerInCollider.SetDialogueTexts(GetDrogueTexts, OnDrogueSell);
        }
        else
        {   
            playerInCollider.SetDialogueTexts(DialogueTexts, DefaultDialogueEnd);
        }
        
        bIsDialogueActive = true;
    }

    public void OnDrogueSell()
    {
          // The player is freed before being paid, as in PNJ.OnDialogueEndEvent, so a winning sale
          // leaves the player stopped.
          DefaultDialogueEnd();

          GameManager.Instance.RemoveDrogueFromPlayer();
          GameManager.Instance.AddMoneyToPlayer(GameManager.Instance.DroguePriceToSell);
          GameManager.Instance.DisableDrogueQuest();

          // Cleared so the same client cannot buy again until chosen by a later quest.
          bActiveClient = false;
    }
}
