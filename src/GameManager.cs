/*
 * Persistent singleton that runs a session: it loads the extra scenes additively, spawns the
 * player prefab and routes each money and drogue change to that player. Each money gain is checked
 * against MoneyAmountToWin to fire the win event. Buying a drogue starts a quest that marks one
 * random client as active, and selling ends it. StartGame must have set Player before the other
 * player methods are called, since they use it directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    [field: SerializeField]
    public int MoneyAmountToWin { get; private set; } = 800;
    
    [field: SerializeField] 
    public int DroguePriceToBuy { get; private set; } = 50;
    
    [field: SerializeField]
    public int DroguePriceToSell { get; private set; } = 500;
    
    [SerializeField] private GameObject PlayerPrefab;
    [SerializeField] private Transform PlayerSpawnPoint;
    [SerializeField] private UnityEvent OnGameWinEvent;
    [SerializeField] private UnityEvent OnGameLoseEvent;

    [SerializeField] private UnityEvent OnGameStartedEvent;
    
    [SerializeField] private string[] ScenesToLoad;
    
    public PlayerCharacter Player { get; private set; }
    public static GameManager Instance { get; private set; }
    
    private GameObject PlayerObject;

    private List<ClientPNJ> ClientsList;

    public void Awake()
    {
        // A second manager destroys its own object and leaves the first as Instance.
        if (Instance && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else Instance = this;

        DontDestroyOnLoad(this.gameObject);
        transform.position = Vector3.zero;
        
        foreach (string Scene in ScenesToLoad)
        { 
            SceneManager.LoadScene(Scene, LoadSceneMode.Additive);
        }
        
        // The manager's position was just set to the origin, so TransformPoint only applies its
        // rotation and scale to the spawn point; with no rotation and unit scale the point is
        // unchanged.
        PlayerSpawnPoint.position = transform.TransformPoint(PlayerSpawnPoint.position);
    }

    public void Start()
    {
        // Player is created in Start, after every Awake, so the spawn point is ready.
        StartGame();
    }

    public void StartGame()
    {
        PlayerObject = Instantiate(PlayerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation);
        
        Debug.Log($"Creating player at position {PlayerSpawnPoint.position}");
        
        if (!PlayerObject)
        {
            Debug.LogError("An issue occurred when the player appeared. Game start aborted.");

            return ;
        }

        Player = PlayerObject.GetComponentInChildren<PlayerCharacter>();
        
        if (!Player)
        {
            Debug.LogError("Can't found the player in the player object, you use the right player prefab? Game start aborted.");
            
            return ;
        }
        
        // Listeners of the start event run before the player's own start callback.
        OnGameStartedEvent?.Invoke();
        Player.OnGameStarted();
    }

    public void RestartGame()
    {
        // The player is told the game ended before it is destroyed; PlayerCharacter may sit on a
        // child of the spawned prefab, so both the prefab root and the player's own object are
        // destroyed.
        Player.OnGameEnded();
        
        if (PlayerObject)
        {
            Destroy(PlayerObject);
        }
        
        if (Player)
        {
            Destroy(Player.gameObject);
        }
        
        StartGame();
    }

    public void AddMoneyToPlayer(int InMoneyAmount)
    {
        int NewMoneyAmount = Player.UpdateMoneyAmount(InMoneyAmount);
        
        // A win needs strictly more than the target: with MoneyAmountToWin at 800, reaching 800
        // does not win but 801 does.
        if (NewMoneyAmount > MoneyAmountToWin)
        {
            Player.SetCanMove(false);
            Player.SetCanRotate(false);
            OnGameWinEvent?.Invoke();
        }
    }

    public void OnGameLost()
    {
        Player.SetCanMove(false);
        Player.SetCanRotate(false);
 
        OnGameLoseEvent?.Invoke();
    }

    public bool RemoveMoneyFromPlayer(int InMoneyAmount)
    {
        // When the player cannot afford the amount, nothing is deducted and the caller gets false.
        if (Player.CanAfford(InMoneyAmount))
        {
            Player.UpdateMoneyAmount(-InMoneyAmount);
            return true;
        }
        
        return false;
    }

    public void AddDrogueToPlayer()
    {
        Player.AddDrogue();
    }
    
    public bool RemoveDrogueFromPlayer()
    {
       return Player.RemoveDrogue();
    }

    public bool PlayerHasDrogue()
    {
        return Player.HasDrogue();
    }

    public void EnableDrogueQuest()
    {
        ClientPNJ client = GetAClient();
        client.SetActiveClient(true); 
        
        Player.SetQuestText("Vendez les \"bonbons\" au client " + client.ClientLocateHint + ".");
    }

    public void DisableDrogueQuest()
    {
        Player.SetQuestText("");
    }
    
    public ClientPNJ GetAClient()
    {
        // The clients are found when a quest needs one, as the scenes loaded in Awake finish loading after Start.
        // Inactive clients are included so a quest can pick any client in the loaded scenes.
        ClientPNJ[] Clients = FindObjectsByType<ClientPNJ>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        ClientsList = new List<ClientPNJ>(Clients);
      
        // Random.Range with ints excludes its maximum, so three clients give an index of 0, 1 or
        // 2; at least one ClientPNJ must exist, as indexing an empty list throws.
        int random = Random.Range(0, ClientsList.Count);
        return ClientsList[random];
    }
}
