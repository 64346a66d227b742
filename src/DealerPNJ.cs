/*
 * Dealer character whose dialogue sells one drogue. A player holding none hears GiveDrogueTexts
 * and then tries the purchase; a player holding one hears the usual DialogueTexts. Movement and
 * rotation stay locked from ShowDialogue until DefaultDialogueEnd runs.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine;

public class DealerPNJ : PNJ
{
    [SerializeField]
    protected List<string> GiveDrogueTexts;
    
    protected override void ShowDialogue(InputAction.CallbackContext ctx)
    {
        if (bIsDialogueActive || !playerInCollider)
            return;
        
        playerInCollider.SetCanMove(false);
        playerInCollider.SetCanRotate(false);
        
        if (GameManager.Instance.PlayerHasDrogue())
        {
            playerInCollider.SetDialogueTexts(DialogueTexts, DefaultDialogueEnd);
        }
        else
        {
            playerInCollider.SetDialogueTexts(GiveDrogueTexts, OnDrogueBuy);
        }
            
        bIsDialogueActive = true;
    }

    public void OnDrogueBuy()
    {
        // Payment is taken only when the player can afford DroguePriceToBuy; on success the drogue
        // and its client quest are given together.
        if (GameManager.Instance.RemoveMoneyFromPlayer(GameManager.Instance.DroguePriceToBuy))
        {
            GameManager.Instance.AddDrogueToPlayer();
            GameManager.Instance.EnableDrogueQuest();
        }
        else
        {
            List<string> FailTexts = new List<string>(GiveDrogueTexts);
            FailTexts.Add("Reviens avec plus d'argent !");
            FailTexts.Add("Les enfants du quartier ont tendance à donner un peu d'argent quand on parle avec eux.");
            
            playerInCollider.SetDialogueTexts(FailTexts, DefaultDialogueEnd);
            
            // Returning here skips DefaultDialogueEnd, so the player stays locked through the
            // replayed texts until they end.
            return ;
        }
        
        DefaultDialogueEnd();
    }
}
