/*
 * Builds the player's two action maps in one asset: Common for actions on foot, and Riding for
 * actions on a vehicle. Each wrapper adds its actions to the map it is given and exposes them as
 * properties. Move and Jump exist in both maps as separate actions, so which copy receives input
 * depends on which map is enabled. Enable and Disable switch every map at once, and Get returns a
 * wrapper's map so that callers can switch one map alone.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, in the shape generated from the IA_Player input actions asset: the Common map
/// on foot and the Riding map on a vehicle.
/// </summary>
public class IA_Player
{
    public InputActionAsset asset { get; } = new InputActionAsset();
    public CommonActions Common { get; }
    public RidingActions Riding { get; }

    public IA_Player()
    {
        // Common is added first, so it comes before Riding in actionMaps, which is the order
        // Game.Run searches.
        Common = new CommonActions(asset.AddActionMap("Common"));
        Riding = new RidingActions(asset.AddActionMap("Riding"));
    }

    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();

    public class CommonActions
    {
        private readonly InputActionMap Map;
        public InputAction Move { get; }
        public InputAction Jump { get; }
        public InputAction Run { get; }
        public InputAction Crouch { get; }
        public InputAction SpawnSkate { get; }
        public InputAction NextDialogue { get; }
        public InputAction PrimaryUse { get; }

        public CommonActions(InputActionMap map)
        {
            Map = map;
            Move = map.AddAction("Move");
            Jump = map.AddAction("Jump");
            Run = map.AddAction("Run");
            Crouch = map.AddAction("Crouch");
            SpawnSkate = map.AddAction("SpawnSkate");
            NextDialogue = map.AddAction("NextDialogue");
            PrimaryUse = map.AddAction("PrimaryUse");
        }

        public InputActionMap Get() => Map;
    }

    public class RidingActions
    {
        private readonly InputActionMap Map;
        public InputAction Move { get; }
        public InputAction Jump { get; }
        public InputAction ToggleMount { get; }
        public InputAction ToggleFreeStyleMode { get; }

        public RidingActions(InputActionMap map)
        {
            Map = map;
            Move = map.AddAction("Move");
            Jump = map.AddAction("Jump");
            ToggleMount = map.AddAction("ToggleMount");
            ToggleFreeStyleMode = map.AddAction("ToggleFreeStyleMode");
        }

        public InputActionMap Get() => Map;
    }
}
