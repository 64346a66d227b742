/*
 * Asset holding a single money amount that can be edited in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EndDialogueSO", menuName = "Scriptable Objects/EndDialogueSO")]
public class EndDialogueSO : ScriptableObject
{
    [field: SerializeField] 
    public int moneyAmount { get; private set; }
}
