/*
 * Provides the shared harness for the game's xUnit tests. Each test class derives from it: the
 * constructor resets static game state, points PlayerPrefs at a fresh temporary file and captures
 * console output, and Dispose restores the console and deletes that file. The helpers build on one
 * another. Wait steps frames, Drag presses and moves the pointer between scene objects while
 * calling the handlers the buttons would call, and the Finish helpers chain those drags into a
 * full run of one stage. All helpers are static and look up the live scene by object name, so they
 * only work after Start or ToScroll has loaded it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene "Main" as player/ builds it, steps frames, drags the pointer between positions
/// read from the scene and calls the handlers that its buttons call, as the player's call does.
/// Each test gets fresh GlobalData and a fresh PlayerPrefs file.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// A new GUID per instance gives each test its own prefs file, which the constructor hands to
    /// the engine through PLAYERPREFS_FILE.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        GlobalData.IsFirstGame = 1;
        GlobalData.isTutorial = 1;
        GlobalData.Toys = new int[9];
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        // Cleared so that loading reaches no status server unless a test sets a proxy itself, as
        // the status server theory does.
        Environment.SetEnvironmentVariable("http_proxy", null);
        // A reachable network is the default. The no-network tests overwrite it after construction
        // and before Start.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.RegisterScene(MainScene.Name, MainScene.Build);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        // Restores the writer saved at construction, so later tests do not write into this
        // instance's buffer.
        Console.SetOut(console);
        File.Delete(prefs);
    }

    /// <summary>What the game printed so far.</summary>
    protected string Output => output.ToString();

    protected static void Start() => Engine.LoadFirstScene(MainScene.Name);

    protected static void Wait(float seconds)
    {
        // Steps round(seconds × 60) frames, so 0.1 s is 6 frames and 4.6 s is 276; anything under
        // 1/120 s steps nothing.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Step(Commands.Frame);
    }

    protected static void Call(string method, object argument = null) => Commands.Call(method, argument?.ToString());

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static Vector2 At(string name) => Find(name).transform.position;
    protected static Image ImageOf(string name) => Find(name).GetComponent<Image>();
    protected static string SpriteOf(string name) => ImageOf(name).sprite?.name;
    /// <summary>
    /// Parses the last space-separated word, so "product 7" gives 7. A name whose last word is not
    /// a number throws.
    /// </summary>
    protected static int Index(string spriteName) => int.Parse(spriteName.Split(' ').Last());
    protected static bool Completed => Find("LevelComplete") != null;

    /// <summary>Presses at from (then the pressed element's handler), moves to to, holds, releases (then the release handler).</summary>
    protected static void Drag(Vector2 from, Vector2 to, Action press = null, Action release = null, float hold = 0.3f)
    {
        Engine.SetPointer(from);
        Engine.SetButton(true);
        press?.Invoke();
        Wait(0.1f);
        Engine.SetPointer(to);
        Wait(hold);
        Engine.SetButton(false);
        release?.Invoke();
        Wait(0.1f);
    }

    protected static void FreePlay() => PlayerPrefs.SetInt("isTutorial", 0);

    /// <summary>Through the loading screen and the main menu to the scroll.</summary>
    protected static void ToScroll()
    {
        Start();
        Wait(4.6f);
        Call("PlayGame");
        Wait(1);
    }

    protected static void OpenStage(int stage)
    {
        Call("OpenStage", stage);
        Wait(1);
    }

    protected static void Ok()
    {
        Call("OkeyButton");
        Wait(3);
    }

    protected static void LoadProduct(int product) => Drag(At("product " + product), At("Truck"), () => Call("PressProduct", product));

    protected static void Finish1()
    {
        // Loads whatever product the quest sprite currently asks for, at most six times, and stops
        // as soon as the completion window shows.
        for (int i = 0; i < 6 && !Completed; i++) LoadProduct(Index(SpriteOf("Quest")));
    }

    /// <summary>The pair of products that each quest sprite asks for.</summary>
    protected static int[] QuestPair() => new[] { new[] { 2, 9 }, new[] { 6, 0 }, new[] { 8, 1 }, new[] { 3, 7 } }[Index(SpriteOf("Quest"))];

    protected static void LoadGrocery(int product) => Drag(At("grocery " + product), At("Truck"), () => Call("PressProduct", product));

    protected static void Finish2()
    {
        Call("CloseQuest");
        Wait(0.6f);
        foreach (int product in QuestPair()) LoadGrocery(product);
    }

    protected static void ChooseFruit()
    {
        Call("SelectFruit", Index(SpriteOf("fruit")));
        Wait(3.1f);
    }

    protected static void Finish3(int fruits)
    {
        // Each fruit takes three steps in this order: select the fruit the scene shows, drag the
        // barcode from the register onto it, then drag the fruit to the truck.
        for (int i = 0; i < fruits; i++)
        {
            ChooseFruit();
            Drag(At("Register"), At("fruit"), () => Call("DragBarcode"));
            Drag(At("fruit"), At("Truck"));
        }
    }

    protected static void Finish4()
    {
        for (int i = 0; i < 4; i++) Drag(At("sweets " + i), At("Jar"), hold: 1.2f);
    }

    /// <summary>
    /// Maps a rubbish sprite number to its bin: 0–1 go to bin 0, 2–4 to bin 1, and anything higher
    /// to bin 2. Sprite 3 goes to bin 1.
    /// </summary>
    protected static int Bin(int sprite) => sprite <= 1 ? 0 : sprite <= 4 ? 1 : 2;

    protected static void DropRubbish(int item, int bin) => Drag(At("rubbish " + item), At("bin " + bin), () => Call("DragTrash", item));

    protected static void Finish5()
    {
        for (int i = 0; i < 6; i++) DropRubbish(i, Bin(Index(SpriteOf("rubbish " + i))));
    }

    protected static IEnumerable<GameObject> PotCoins()
    {
        Transform pot = Find("Pot").transform;
        // Only active children count, so coins that have been paid and hidden drop out.
        return Enumerable.Range(0, pot.childCount).Select(pot.GetChild).Select(t => t.gameObject).Where(go => go.activeSelf);
    }

    protected static void PayCoins()
    {
        // Re-reads the pot on each pass and always pays its first active coin, so the loop ends
        // only once no active coin is left.
        while (PotCoins().Any())
        {
            string coin = PotCoins().First().name;
            Drag(Commands.Tap(coin).transform.position, At("Tray"), () => Call("DragCoin", coin));
        }
    }

    protected static void Deliver() => Drag(At("bought product"), At("Customer"), () => Call("DragCompliteProduct", "bought product"));

    protected static void Finish6(int deliveries = 3)
    {
        for (int i = 0; i < deliveries; i++)
        {
            Wait(1);
            PayCoins();
            Call("ButtonBuy", Index(SpriteOf("wanted")));
            Wait(0.6f);
            Deliver();
        }
    }

    protected static void Sweep(Vector2 direction, float seconds)
    {
        Vector2 broom = At("Broom");
        Engine.SetPointer(broom);
        Engine.SetButton(true);
        Call("DragBroom", true);
        // Moves the pointer seconds × 10 times, 0.5 units further each 0.1 s. Four seconds gives
        // 40 steps, ending 20 units from the broom.
        for (int i = 1; i <= seconds * 10; i++)
        {
            Engine.SetPointer(broom + direction * (0.5f * i));
            Wait(0.1f);
        }
        Engine.SetButton(false);
        Call("DragBroom", false);
        Wait(0.1f);
    }

    protected static void OpenEgg()
    {
        Call("SelectedEgg");
        Wait(2.2f);
        for (int i = 0; i < 12; i++) Call("TapEgg");
        Wait(1.5f);
    }

    protected static void Finish9()
    {
        Wait(0.6f);
        Transform laser = Find("Laser").transform;
        // This is the offset from the laser to its first child. Subtracting it from the target
        // means that, if the child keeps this offset while the laser moves, the child rather than
        // the laser ends one unit right of scan item 4.
        Vector2 ray = (Vector2)laser.GetChild(0).position - (Vector2)laser.position;
        Vector2 aim = At("scan item 4") + new Vector2(1, 0) - ray;
        Drag(laser.position, aim, () => Call("DragLazer", true), () => Call("DragLazer", false), 6);
    }

    /// <summary>The till slot of each money piece, by the name CashManager gives it.</summary>
    protected static readonly Dictionary<string, string> Slots = new Dictionary<string, string>
    {
        ["10 coin"] = "slot 10 note", ["5 coin (coin)"] = "slot 5 coin", ["5 coin (paper)"] = "slot 5 note",
        ["2 coin"] = "slot 2 coin", ["1 coin (coin)"] = "slot 1 coin", ["1 coin (paper)"] = "slot 1 note",
    };

    /// <summary>The money pieces on the table that can still be taken.</summary>
    protected static string[] Money()
    {
        Transform table = Find("Table").transform;
        // A piece counts while its Image still takes raycasts. Children without an Image are
        // skipped.
        return Enumerable.Range(0, table.childCount).Select(table.GetChild)
            .Where(t => t.GetComponent<Image>() != null && t.GetComponent<Image>().raycastTarget).Select(t => t.name).ToArray();
    }

    protected static void Pay(string piece, string slot) =>
        Drag(Commands.Tap(piece).transform.position, At(slot), () => Call("OnDragMoney", piece), () => Call("DropMoney"));

    protected static void FinishCash()
    {
        Call("OpenCash");
        // Money is read once before the loop. Slots throws for any piece name it does not hold.
        foreach (string piece in Money()) Pay(piece, Slots[piece]);
    }
}
