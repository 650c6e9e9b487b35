/*
 * A BepInEx plugin that rewrites the IL of PlayerControl's private FixedUpdate so that the fake
 * cursor rigidbody follows a chosen controller stick. Awake stores the singleton and binds the
 * stick setting. OnEnable installs the ILHook, and OnDisable disposes it. The manipulator finds a
 * MovePosition call on fakeCursorRB and replaces the instructions from there with a delegate. That
 * delegate reads Instance.Stick on each physics step.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using System.Reflection;
using System;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace PerfectedJoystick
{
    [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
    public sealed class Plugin : BaseUnityPlugin
    {
        private ILHook _hook;
        public static Plugin Instance { get; private set; }

        private void Awake()
        {
            // Set first, because the static manipulator and the injected delegate log and read
            // config only through Instance.
            Instance = this;
            Stick = Config.Bind<string>("", "Stick Selection", "Left", new ConfigDescription("Which joystick on the controller to read input from.", new AcceptableValueList<string>("Left", "Right")));
            Logger.LogInfo("Your joystick has been perfected.");
        }

        private void OnEnable()
        {
            Logger.LogInfo("Hooking `PlayerControl::FixedUpdate`");
            _hook = new ILHook(typeof(PlayerControl).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic), PlayerControl_FixedUpdate);
        }

        private void OnDisable()
        {
            Logger.LogInfo("Releasing `PlayerControl::FixedUpdate`");
            // The null check covers a disable that runs before any hook was created.
            _hook?.Dispose();
        }

        private static void PlayerControl_FixedUpdate(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);
            // All four instructions must be consecutive, and the cursor is left just before the
            // matched ldarg.0, so removal and emitting start there.
            if (cursor.TryGotoNext(x => x.MatchLdarg(0), x => x.MatchLdfld<PlayerControl>("fakeCursorRB"), x => x.MatchLdloc(9), x => x.MatchCallvirt<UnityEngine.Rigidbody2D>("MovePosition")))
            {
                Instance.Logger.LogDebug("Hooked successfully");
                try
                {
                    // Removes twelve instructions starting at the match; any exception from this
                    // or the emits below is caught and logged.
                    cursor.RemoveRange(12);
                    // Pushes self, fakeCursorRB and player in the order of the delegate's
                    // parameters; the first ldarg.0 is self, and each later one feeds an ldfld.
                    cursor.Emit(OpCodes.Ldarg_0);
                    cursor.Emit(OpCodes.Ldarg_0);
                    cursor.Emit<PlayerControl>(OpCodes.Ldfld, "fakeCursorRB");
                    cursor.Emit(OpCodes.Ldarg_0);
                    cursor.Emit<PlayerControl>(OpCodes.Ldfld, "player");
                    cursor.EmitDelegate<Action<PlayerControl, UnityEngine.Rigidbody2D, Rewired.Player>>((self, rb, player) =>
                    {
                        // Only the first letter of the setting is used, so "Right" reads axes
                        // StickRX and StickRY.
                        UnityEngine.Vector2 stick = new UnityEngine.Vector2(player.GetAxis($"Stick{Instance.Stick.Value.Substring(0, 1)}X"), player.GetAxis($"Stick{Instance.Stick.Value.Substring(0, 1)}Y"));
                        // Caps length at 1, so (1,1) becomes about (0.707,0.707).
                        stick = UnityEngine.Vector2.ClampMagnitude(stick, 1f);
                        // A squared length above 0.01 means a length above 0.1.
                        bool stickMoved = stick.sqrMagnitude > 0.01f;
                        // Full deflection (1,0) becomes (3.5,0) in the player's local space.
                        stick *= 3.5f;
                        // With the stick idle, the cursor moves halfway from its current position
                        // toward tip on each step.
                        UnityEngine.Vector2 target = stickMoved ? (UnityEngine.Vector2)self.transform.TransformPoint(new UnityEngine.Vector3(stick.x, stick.y)) : UnityEngine.Vector2.Lerp(rb.position, self.tip.position, 0.5f);
                        rb.MovePosition(target);
                    });
                    Instance.Logger.LogDebug("Injected IL without error");
                }
                catch (Exception ex)
                {
                    Instance.Logger.LogError($"Error occurred in IL injection: {ex}");
                }
            }
            else
            {
                Instance.Logger.LogError("Failed to hook");
            }
        }
        
        public ConfigEntry<string> Stick { get; private set; }
    }
}
