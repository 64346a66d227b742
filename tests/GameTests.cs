/*
 * Plays the game through the text commands of Game.Run (Move x z, -Move, Run, Jump, PrimaryUse,
 * NextDialogue, wait seconds and others) and checks the player's position, its last animation
 * trigger, the UI texts and the console log. xUnit makes a new GameTests, and so a new Game, for
 * each test. Parallel runs are disabled for the assembly because Console output and statics such
 * as Cursor, GameManager.Instance and InputsService are shared by the whole process. WalkTo, Talk,
 * BuyAndFindClient and Travel build the routes that the tests share.
 */
using System;
using System.IO;
using Torrinex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene as a player does: typed commands and game time.</summary>
public class GameTests
{
    readonly Game Game;
    readonly StringWriter Log = new StringWriter();

    public GameTests()
    {
        // This must come before new Game so that the "Creating player" message logged at startup
        // lands in Log.
        Console.SetOut(Log);
        Game = new Game();
    }

    void Do(params string[] commands)
    {
        foreach (string command in commands) Game.Run(command);
    }

    Vector3 Position => Game.Player.transform.position;
    /// <summary>
    /// The Animator only records the last SetTrigger name, so this is the latest state change
    /// requested, not a playing animation.
    /// </summary>
    string Animation => Game.Player.GetComponentInChildren<Animator>().LastTrigger;

    /// <summary>Walks towards a point of the street, pressing Move again as a player would, then lets the player stop.</summary>
    void WalkTo(float x, float z)
    {
        // The walk is capped at 300 steps of 0.1 s, so an unreachable point ends it instead of
        // hanging the test; coming within 1.5 units counts as arrived.
        for (int i = 0; i < 300; i++)
        {
            float dx = x - Position.x, dz = z - Position.z, distance = MathF.Sqrt(dx * dx + dz * dz);
            if (distance < 1.5f) break;
            // Sends the unit direction to the target, formatted with the invariant culture so the
            // decimal point stays a dot. From (0, 0) to (0, 8) this is "Move 0 1".
            Do(FormattableString.Invariant($"Move {dx / distance} {dz / distance}"), "wait 0.1");
        }
        Do("-Move", "wait 1.5");
    }

    void Talk(int lines)
    {
        Do("PrimaryUse");
        for (int i = 0; i < lines; i++) Do("NextDialogue");
    }

    /// <summary>Buys at the dealer and walks to the client that the quest names.</summary>
    float BuyAndFindClient()
    {
        WalkTo(0f, 16f);
        Talk(2);
        // A quest text that mentions the fountain (fontaine) sends the player to the client at z
        // 24; any other text sends them to z 32.
        float client = Game.QuestText.text.Contains("fontaine") ? 24f : 32f;
        WalkTo(0f, client);
        return client;
    }

    [Fact]
    public void StartSpawnsThePlayerWithTheStartMoney()
    {
        Assert.Contains("Creating player at position (0.00, 0.00, 0.00)", Log.ToString());
        Assert.Equal(Vector3.zero, Position);
        Assert.Equal("20$", Game.MoneyText.text);
        Assert.False(Game.VictoryPanel.activeSelf || Game.LosePanel.activeSelf || Game.DialogueBox.activeSelf);
    }

    [Fact]
    public void PlayerWalksRunsCrouchesJumpsAndDoesPushUpsWhenIdle()
    {
        Do("Move 0 1", "wait 1");
        Assert.Equal("Walk", Animation);
        Assert.True(Position.z > 1f);
        Do("Run");
        Assert.Equal("Run", Animation);
        Do("-Run", "-Move", "wait 2");
        float stopped = Position.z;
        Do("Move 1 0", "wait 0.2");
        Assert.InRange(Position.z, stopped - 0.1f, stopped + 0.1f);
        Do("-Move", "wait 1", "Crouch");
        Assert.Equal("Crouch", Animation);
        Do("-Crouch", "Jump", "wait 0.5");
        Assert.Equal("Jump", Animation);
        Assert.True(Position.y > 3f);
        Do("wait 3");
        Assert.Equal("Idle", Animation);
        Assert.Equal(0f, Position.y, 3);
        Do("wait 5");
        Assert.Equal("PushUps", Animation);
    }

    [Fact]
    public void TheChildsTalkPaysOnce()
    {
        WalkTo(0f, 8f);
        // Talking to the child at z 8 pays 40 once: 20$ becomes 60$, and a second talk leaves the
        // money as it is and ends on another line.
        Talk(1);
        Assert.Equal("Merci ! Tiens, prends un peu d'argent.", Game.DialogueText.text);
        Do("NextDialogue");
        Assert.False(Game.DialogueBox.activeSelf);
        Assert.Equal("60$", Game.MoneyText.text);
        Talk(2);
        Assert.Equal("60$", Game.MoneyText.text);
        Do("NextDialogue");
        Assert.Equal("Hello, I'm a dialogue box!", Game.DialogueText.text);
    }

    [Fact]
    public void DealerRefusesAPlayerShortOfMoneyThenSells()
    {
        WalkTo(0f, 16f);
        // With only the 20$ start money, four lines into the dealer's talk end on the refusal.
        Talk(4);
        Assert.Equal("Reviens avec plus d'argent !", Game.DialogueText.text);
        Do("NextDialogue", "NextDialogue");
        Assert.False(Game.DialogueBox.activeSelf);
        WalkTo(0f, 8f);
        Assert.True(Position.z < 10f);
        // The child's 40 brings the money to 60$. The purchase then leaves 10$, so the goods cost
        // 50.
        Talk(2);
        float client = BuyAndFindClient();
        Assert.Equal("10$", Game.MoneyText.text);
        Assert.Equal(client == 24f ? "Vendez les \"bonbons\" au client près de la fontaine." : "Vendez les \"bonbons\" au client devant le cinéma.", Game.QuestText.text);
    }

    [Fact]
    public void OnlyTheChosenClientBuysTheGoods()
    {
        WalkTo(0f, 8f);
        Talk(2);
        float client = BuyAndFindClient();
        WalkTo(0f, client == 24f ? 32f : 24f);
        Talk(1);
        Assert.Equal("10$", Game.MoneyText.text);
        WalkTo(0f, client);
        Talk(1);
        Assert.Equal("Ne dis rien à personne.", Game.DialogueText.text);
        Do("NextDialogue");
        // The named client pays 500: 10$ becomes 510$, and the quest text is cleared.
        Assert.Equal("510$", Game.MoneyText.text);
        Assert.Equal("", Game.QuestText.text);
    }

    [Fact]
    public void SellingPastTheGoalWinsAndRestartStartsOver()
    {
        WalkTo(0f, 8f);
        Talk(2);
        // Two sales trace as 20 + 40 = 60, minus 50 to buy is 10, plus 500 is 510, minus 50 is
        // 460, plus 500 is 960.
        for (int sale = 0; sale < 2; sale++)
        {
            BuyAndFindClient();
            Talk(2);
        }
        Assert.Equal("960$", Game.MoneyText.text);
        Assert.True(Game.VictoryPanel.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Vector3 won = Position;
        Do("Move 0 1", "wait 1");
        Assert.Equal(won, Position);
        PlayerCharacter winner = Game.Player;
        // Restart replaces the player. The old object then converts to false, as a destroyed
        // Object does under the bool and == operators, and the new player stands at the origin
        // with 20$.
        Do("-Move", "Restart", "wait 0.1");
        Assert.NotSame(winner, Game.Player);
        Assert.False(winner);
        Assert.False(Game.VictoryPanel.activeSelf);
        Assert.Equal("20$", Game.MoneyText.text);
        Assert.Equal(Vector3.zero, Position);
        Do("PrimaryUse");
        Assert.False(Game.DialogueBox.activeSelf);
    }

    [Fact]
    public void PoliceHitAPlayerWithGoodsThatStaysInTheirTrigger()
    {
        WalkTo(0f, 8f);
        Talk(2);
        WalkTo(0f, 16f);
        Talk(2);
        Do("Run", "Move 1 0", "wait 1.3", "Move -1 0", "wait 1.5", "-Move", "-Run", "wait 2");
        Assert.False(Game.LosePanel.activeSelf);
        // A body that is not the player leaves the police car's trigger while the player stays in it.
        var crate = new GameObject("Crate");
        crate.AddComponent<Rigidbody>().isKinematic = true;
        crate.AddComponent<BoxCollider>();
        crate.transform.position = new Vector3(12f, 0.5f, 16f);
        for (int frames = 0; frames < 200 && Position.x < 10.5f; frames++) Do("Move 1 0", "wait 0.02");
        // Moving the crate away gives an exit for the crate's pair only. The player's pair stays
        // in Physics.Touching, so the loss must still follow.
        crate.transform.position = new Vector3(30f, 0.5f, 16f);
        Do("-Move", "wait 2");
        Assert.True(Game.LosePanel.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Transform police = GameObject.Find("PoliceCar").transform;
        Vector3 before = police.position;
        Do("wait 1");
        Assert.NotEqual(before, police.position);
        Assert.InRange(police.position.x, 11f, 13f);
    }

    [Fact]
    public void SkateRidesSteersJumpsTogglesFreeStyleAndDismounts()
    {
        WalkTo(0f, 8f);
        Do("PrimaryUse", "SpawnSkate");
        Assert.Null(Game.Player.transform.parent);
        // SpawnSkate does nothing while the child's dialogue is open, and gives the player a
        // parent once the dialogue is closed.
        Do("NextDialogue", "NextDialogue", "SpawnSkate", "wait 0.1");
        Assert.NotNull(Game.Player.transform.parent);
        Assert.Equal("PrimaryUse: not available now", Game.Run("PrimaryUse"));
        // Riding puts the camera at height 6; on foot it is at 10.
        Assert.Equal(6f, Game.Camera.transform.position.y);
        float start = Position.z;
        Do("Move 0 1", "wait 0.5");
        Assert.True(Position.z > start + 3f);
        Do("Jump", "wait 0.2");
        Assert.True(Position.y > 0.5f);
        Do("ToggleFreeStyleMode");
        Assert.Equal("FreeStyle Mode : ON", Game.FreeStyleText.text);
        Do("ToggleFreeStyleMode");
        Assert.Equal("FreeStyle Mode : OFF", Game.FreeStyleText.text);
        Do("-Move", "wait 1", "ToggleMount", "wait 1");
        Assert.Null(Game.Player.transform.parent);
        Assert.Equal(0f, Position.y, 3);
        Assert.Equal(10f, Game.Camera.transform.position.y);
        Do("Move 0 1", "wait 0.5");
        Assert.Equal("Walk", Animation);
    }

    /// <summary>Holds a move until the player passes toZ, checking each frame; returns the highest point reached.</summary>
    float Travel(string move, float toZ, Func<bool> bSkipped)
    {
        // direction is +1 or -1, so the loop condition means "not yet past toZ" either way. From z
        // 0 to z 90, the loop runs while 90 - z > 0.
        float highest = 0f, direction = MathF.Sign(toZ - Position.z);
        for (int frames = 0; (toZ - Position.z) * direction > 0f; frames++)
        {
            Assert.True(frames < 2000);
            Do(move, "wait 0.02");
            highest = MathF.Max(highest, Position.y);
            // The check runs at each 0.02 s frame, so the predicate flags positions where the
            // player must never be seen.
            Assert.False(bSkipped());
        }
        return highest;
    }

    [Fact]
    public void JumpPadTunnelsAndPipesMoveThePlayerOnFootAndOnTheSkate()
    {
        // On foot to z 90, the player must never be seen between z 55 and 62 or between 76 and 82,
        // and must peak between 4 and 6 units high.
        Assert.InRange(Travel("Move 0 1", 90f, () => Position.z is > 55f and < 62f or > 76f and < 82f), 4f, 6f);
        Do("-Move", "wait 1", "Move 0 -1", "wait 3");
        Assert.InRange(Position.z, 70f, 75f);
        Do("-Move", "wait 1", "SpawnSkate");
        // On the skate back to z 38, the player must not be seen between z 54 and 62, and must
        // peak between 0.35 and 1.
        Assert.InRange(Travel("Move 0 -1", 38f, () => Position.z is > 54f and < 62f), 0.35f, 1f);
    }

    [Fact]
    public void CameraHeightIsLockedAndObjectsAreRecoloured()
    {
        Assert.Equal(new Vector3(0f, 10f, -6f), Game.Camera.transform.position);
        var block = new MaterialPropertyBlock();
        GameObject.Find("Roof").GetComponent<Renderer>().GetPropertyBlock(block);
        // Color has no Equals override, so this compares the four floats exactly through
        // ValueType.Equals.
        Assert.Equal(new Color(0.8f, 0.4f, 0.2f), block.GetColor("_BaseColor"));
        GameObject.Find("Body").GetComponent<Renderer>().GetPropertyBlock(block);
        // GetColor gives an all-zero Color for a missing key, so an alpha of 1 shows that
        // _BaseColor was set on Body.
        Assert.Equal(1f, block.GetColor("_BaseColor").a);
    }

    [Fact]
    public void TransitionTableForbidsSelfChangesKeepsResizedRowsAndResetsANewRowCount()
    {
        var table = new SerializedTransitionTable<EMovementState>();
        table.Init();
        table.rows[0].columns[0] = true;
        table.rows[0].columns[1] = true;
        // Row 0 is Idle and column 0 is Idle. Setting that cell to true still does not allow a
        // change to the same state.
        Assert.False(table.CanTransition(EMovementState.Idle, EMovementState.Idle));
        Assert.True(table.CanTransition(EMovementState.Idle, EMovementState.Crouching));
        table.rows[0].columns = new[] { false, true };
        // A two-column row keeps its true cell and has grown to 8 columns after the check.
        Assert.True(table.CanTransition(EMovementState.Idle, EMovementState.Crouching));
        Assert.Equal(8, table.rows[0].columns.Length);
        table.rows = new[] { table.rows[0] };
        Assert.False(table.CanTransition(EMovementState.Idle, EMovementState.Crouching));
    }

    [Fact]
    public void HealthClampsRoutesNegativeAmountsIgnoresTheDeadAndResurrects()
    {
        HealthComponent health = new GameObject("Health").AddComponent<HealthComponent>();
        // The assertions hold for health that starts full at 100. Damage 30 leaves 70, damage -20
        // heals to 90, heal 50 clamps at 100, heal -10 damages to 90, damage 89 leaves 1 and
        // damage 5 kills. Healing the dead is ignored, so damage -50 still reports dead. After
        // Resurrect, damage 99 leaves 1 and damage 1 kills.
        Assert.False(health.TakeDamage(30));
        health.TakeDamage(-20);
        health.Heal(50);
        health.Heal(-10);
        Assert.False(health.TakeDamage(89));
        Assert.True(health.TakeDamage(5));
        health.Heal(50);
        Assert.True(health.TakeDamage(-50));
        Assert.True(health.IsDead());
        health.Resurrect();
        Assert.False(health.TakeDamage(99));
        Assert.True(health.TakeDamage(1));
    }

    [Fact]
    public void TimerRetriggerPushesTheActionBackAndCancelStopsIt()
    {
        int fired = 0;
        Coroutine delay = Timer.DelayAction(Game.EndPanel, () => fired++, 1f);
        // Engine.Wait advances game time. The first delay would fire at 1 s, but the retrigger at
        // 0.6 s moves it to 1.6 s, so nothing fires by 1.2 s and it fires once by 1.8 s.
        Engine.Wait(0.6f);
        delay = Timer.RetriggerableDelayAction(Game.EndPanel, () => fired++, 1f, delay);
        Engine.Wait(0.6f);
        Assert.Equal(0, fired);
        Engine.Wait(0.6f);
        Assert.Equal(1, fired);
        Timer.CancelDelay(Game.EndPanel, Timer.DelayAction(Game.EndPanel, () => fired++, 1f));
        Engine.Wait(2f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void ChangingToAnUnknownInputMapLogsAnErrorAndChangesNothing()
    {
        InputsService.ChangeContext("Flying");
        Assert.Contains("Action map Flying not found", Log.ToString());
        Assert.True(InputsService.PlayerInputs.Common.Get().enabled);
        Assert.False(InputsService.PlayerInputs.Riding.Get().enabled);
    }

    [Fact]
    public void MovementRulesForJumpsFromPushUpsCrouchWalkingAndRunReleasedInTheAir()
    {
        Do("wait 5.1", "Jump", "wait 0.1");
        Assert.True(Position.y > 1f);
        Do("wait 3.5");
        Assert.Equal("Idle", Animation);
        // Releasing Run while in the air lands the player in Walk, not Run, because Move is still
        // held.
        Do("Move 0 1", "Run", "wait 0.3", "Jump", "wait 0.1", "-Run", "wait 3.5");
        Assert.Equal("Walk", Animation);
        Do("-Move", "wait 1", "Crouch", "Move 0 1", "wait 0.1");
        Assert.Equal("CrouchWalk", Animation);
    }

    [Fact]
    public void TheGoalIsReachedOnlyPastTheWinningAmount()
    {
        // From the 20$ start money, this brings the total to exactly MoneyAmountToWin, which must
        // not win; one more dollar passes it.
        GameManager.Instance.AddMoneyToPlayer(GameManager.Instance.MoneyAmountToWin - 20);
        Assert.False(Game.VictoryPanel.activeSelf);
        GameManager.Instance.AddMoneyToPlayer(1);
        Assert.True(Game.VictoryPanel.activeSelf);
    }
}
