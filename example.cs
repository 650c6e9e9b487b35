// The host's part: starts the plugin on the game stand-in and prints the fake cursor after three physics steps.
#:project src/PerfectedJoystick.csproj
#:property PublishAot=false
using PerfectedJoystick;

PlayerControl playerControl = new PlayerControl();
Plugin plugin = new Plugin();
plugin.SendMessage("Awake");
plugin.Stick.Value = args[0];
plugin.SendMessage("OnEnable");
Step("held", args[1..]);
Step("released");
plugin.SendMessage("OnDisable");
Step("held, plugin disabled", args[1..]);

void Step(string what, params string[] axes)
{
    playerControl.player.Clear();
    foreach (string[] axis in axes.Select(axis => axis.Split('=')))
        playerControl.player[axis[0]] = float.Parse(axis[1]);
    playerControl.SendMessage("FixedUpdate");
    Console.WriteLine($"stick {what}: cursor at {playerControl.fakeCursorRB.position}");
}
