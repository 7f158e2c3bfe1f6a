/*
 * Constructs the Main scene in code: Build makes the manager objects, a canvas with the loading,
 * menu and game windows, the scroll of ten shop buttons, ten stage objects and the level-complete
 * window, and fills each script's fields with the objects, sprites, clips and controllers it
 * creates. Each ChallengeN method adds the script of the same name to one stage and wires it; Cash
 * wires the tenth stage and its CashManager goes to Challenge9. Obj and the small builders after
 * it parent each new object, set its local position and active state, and add one component. The
 * fade panel, the stages and the complete window are each referenced from several scripts' fields,
 * so one object is shared between them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the scene "Main" that the scripts' fields describe: the windows, the
/// scroll, the ten stages and the level-complete window. Art is blank, named placeholders. World
/// units: the screen is about 18 wide and 10 high around the camera at the origin.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The key Program registers Build under and loads.
    /// </summary>
    public const string Name = "Main";

    public static void Build()
    {
        // GameManager and Admob sit on their own root objects outside the canvas.
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        Admob_Runner admob = new GameObject("Admob").AddComponent<Admob_Runner>();
        admob.isTesting = true;
        new GameObject("Main Camera").AddComponent<Camera>();
        Transform canvas = new GameObject("Canvas").transform;
        // The fade panel is an Image with an Animator, made first and moved to the end of the
        // canvas's children at the end of Build.
        Animator blackPanel = Anim(Img("BlackPanel", canvas, 0, 0, new Sprite("black")).gameObject);

        // Only Loading starts active, so the scene opens on the loading window with the menu and
        // game window hidden.
        GameObject loading = Obj("Loading", canvas, 0, 0);
        GameObject menu = Obj("MainMenu", canvas, 0, 0, false);
        GameObject window = Obj("GameWindow", canvas, 0, 0, false);
        // Window order: loading, menu, game window.
        game.AllWindow = new[] { loading, menu, window };
        game.BlackPanel = blackPanel;
        game.LevelMusic = new AudioClip("level music");

        LoadingManager loader = loading.AddComponent<LoadingManager>();
        loader.LoadingWindow = loading;
        loader.MainMenuWindow = menu;
        loader.BlackPanel = blackPanel;
        loader.LoadBarImage = Img("LoadBar", loading.transform, 0, -2, new Sprite("load bar"));
        // The load bar starts empty.
        loader.LoadBarImage.fillAmount = 0;
        loader.LoadBarText = Label("LoadBarText", loading.transform, 0, -2.6f);
        // NoNetwork starts hidden and holds the restart button.
        loader.NoNetwork = Obj("NoNetwork", loading.transform, 0, 0, false);
        // Buttons get no listeners here; the call command reaches their handlers by method name.
        Button(Img("RestartButton", loader.NoNetwork.transform, 0, -1, new Sprite("restart")));
        Button(Img("PlayButton", menu.transform, 0, 0, new Sprite("play")));

        MainScroll scroll = Obj("MainScroll", window.transform, 0, 0).AddComponent<MainScroll>();
        scroll.gameObject.AddComponent<ScrollRect>();
        scroll.BlackPanel = blackPanel;
        Transform content = Obj("Content", scroll.transform, 0, 0).transform;
        // The 0.01 scale makes the content's children's positions hundredths of a world unit: shop
        // i sits at local x = -1100 + 250 * i, so shop 0 is at world x -11 and shop 9 at 11.5.
        content.localScale = new Vector3(0.01f, 0.01f, 1);
        // Each shop is an Image with a Button and an Animator; the array holds the Animators'
        // objects.
        scroll.AllMainScrollObj = Enumerable.Range(0, 10).Select(i => Anim(Button(Img("shop " + i, content, -1100 + 250 * i, 150, new Sprite("shop " + i))).gameObject)).ToArray();
        // Nine lights and nine signs, one fewer than the shops, start hidden above the first nine
        // shops at world y 3.2 and 3.8.
        scroll.LightEffects = Enumerable.Range(0, 9).Select(i => Img("light " + i, content, -1100 + 250 * i, 320, new Sprite("light"), false)).ToArray();
        scroll.AllSignComplite = Enumerable.Range(0, 9).Select(i => Img("sign " + i, content, -1100 + 250 * i, 380, new Sprite("sign"), false).gameObject).ToArray();
        // The truck starts at world x -15, left of shop 0.
        scroll.TruckImage = Img("scroll truck", content, -1500, -60, new Sprite("truck empty"));
        scroll.TruckSprite = Sprites("truck", 3);
        // The doors flank the row at world x -12.5 and 12.5.
        scroll.Doors = new[] { Anim(Img("Door 0", content, -1250, 0, new Sprite("door")).gameObject), Anim(Img("Door 1", content, 1250, 0, new Sprite("door")).gameObject) };
        // The puddle lives in the scroll but is handed to the level-complete manager below.
        GameObject puddle = Img("scroll puddle", content, 900, -150, new Sprite("puddle")).gameObject;
        // Local (-1305.8, -83.9) is about world (-13.06, -0.84), between the left door and shop 0.
        scroll.Player = Img("Player", content, -1305.8f, -83.9f, new Sprite("shopper")).gameObject;
        Anim(scroll.Player);
        scroll.Player.AddComponent<AudioSource>();
        // StarsEffect and PlayerTarget are children of the scroll, not the content, so their
        // positions are unscaled world units.
        scroll.StarsEffect = Obj("StarsEffect", scroll.transform, 0, 2).AddComponent<ParticleSystem>();
        scroll.StarsEffect.gameObject.AddComponent<AudioSource>();
        scroll.TargetPlayerMoveFreeGame = Obj("PlayerTarget", scroll.transform, 0, 0).transform;

        // Ten stages start hidden; stages 0 to 8 get a ChallengeN script and stage 9 a
        // CashManager.
        GameObject[] stages = Enumerable.Range(0, 10).Select(i => Obj("Stage " + i, window.transform, 0, 0, false)).ToArray();
        scroll.AllStage = stages;
        Challenge1(stages[0], game);
        Challenge2(stages[1], game);
        Challenge3(stages[2], game);
        Challenge4(stages[3]);
        Challenge5(stages[4], game);
        Challenge6(stages[5], game);
        Challenge7(stages[6], game);
        Challenge8(stages[7], blackPanel, admob);
        // Cash runs first, so Challenge9 receives the CashManager on stage 9.
        Challenge9(stages[8], game, Cash(stages[9]));

        GameObject complete = Obj("LevelComplete", window.transform, 0, 0, false);
        LevelComplite_Manager manager = complete.AddComponent<LevelComplite_Manager>();
        manager.AllGameStage = stages;
        manager.BlackPanel = blackPanel;
        // Pers and Stars start hidden inside the complete window.
        manager.Pers = Img("Pers", complete.transform, -3, 0, new Sprite("shopper happy"), false).gameObject;
        manager.Stars = Img("Stars", complete.transform, 0, 2, new Sprite("stars"), false).gameObject;
        manager.Puddle = puddle;
        Button(Img("OK", complete.transform, 0, -3, new Sprite("ok")));
        // AdsWindow starts hidden; its LoadAds shares the Admob runner.
        manager.AdsWindow = Obj("AdsWindow", complete.transform, 0, 0, false);
        manager.AdsWindow.AddComponent<LoadAds>().Admob = admob;
        game.LevelComplite = complete;
        // GameManager and the scroll both hold the same complete window.
        scroll.LevelCompliteObj = complete;

        // The fade panel is drawn over everything.
        blackPanel.transform.SetAsLastSibling();
    }

    static void Challenge1(GameObject stage, GameManager game)
    {
        Challenge1 c = stage.AddComponent<Challenge1>();
        // Stage 0 also gets a ScrollRect.
        stage.AddComponent<ScrollRect>();
        Transform t = stage.transform;
        c.gameManager = game;
        c.AllSpriteProduct = Sprites("product", 12);
        // A grid of 4 columns and 3 rows: product 5 sits at (-2 + 1 * 1.5, 3 - 1 * 1.3) = (-0.5,
        // 1.7). The images are kept only as children of the stage.
        for (int i = 0; i < 12; i++) Img("product " + i, t, -2 + i % 4 * 1.5f, 3 - i / 4 * 1.3f, c.AllSpriteProduct[i]);
        c.targetObj = Img("Truck", t, 5.5f, -2.5f, new Sprite("truck")).transform;
        // Six hidden, empty slots inside the truck, three a row: slot 4 is at local (0, -0.1).
        c.productFromTrack = Enumerable.Range(0, 6).Select(i => Img("slot " + i, c.targetObj, -0.5f + i % 3 * 0.5f, 0.3f - i / 3 * 0.4f, null, false).gameObject).ToArray();
        // Sounding gives the customer an AudioSource next to its Animator.
        c.Player = Sounding(Anim(Img("Customer", t, -3, 0, new Sprite("customer")).gameObject)).transform;
        // The quest image is inside a bubble at (-5.75, 2.5) and starts without a sprite.
        c.QuestObj = Img("Quest", Obj("QuestBubble", t, -5.75f, 2.5f).transform, 0, 0, null);
        c.HeatChar = Img("Face", t, -5.75f, 1, new Sprite("face 0"));
        c.CharEmoji = Sprites("face", 3);
        c.TutorialObj = Hand(t, false);
        c.TruckSound = Sound("truck sound", t);
        c.ErrorSound = Sound("error sound", t);
    }

    static void Challenge2(GameObject stage, GameManager game)
    {
        Challenge2 c = stage.AddComponent<Challenge2>();
        Transform t = stage.transform;
        c.gameManager = game;
        c.AllSpriteProduct = Sprites("grocery", 10);
        // Two rows of five, 2 apart: grocery 7 sits at (-4 + 2 * 2, 2.5 - 1.5) = (0, 1).
        Image[] products = Enumerable.Range(0, 10).Select(i => Img("grocery " + i, t, -4 + i % 5 * 2, 2.5f - i / 5 * 1.5f, c.AllSpriteProduct[i])).ToArray();
        c.AllProduct = products.Select(p => p.transform).ToArray();
        // Each grocery gets an EventTrigger, so AllButtons[i] belongs to the same object as
        // AllProduct[i].
        c.AllButtons = products.Select(p => p.gameObject.AddComponent<EventTrigger>()).ToArray();
        c.targetObj = Img("Truck", t, 4, -3, new Sprite("truck")).transform;
        // Two hidden, empty slots at local x -0.4 and 0.4 in the truck.
        c.productFromTrack = Enumerable.Range(0, 2).Select(i => Img("slot " + i, c.targetObj, -0.4f + 0.8f * i, 0.3f, null, false).gameObject).ToArray();
        // Two quest items at y 3 and 2, each with a hidden tick to its right.
        c.QuestCompliteImage = Enumerable.Range(0, 2).Select(i => Img("quest item " + i, t, -6, 3 - i, new Sprite("quest item"))).ToArray();
        foreach (Image quest in c.QuestCompliteImage) Img("tick", quest.transform, 0.3f, 0, new Sprite("tick"), false);
        c.TipObj = Obj("Tip", t, -6, -2, false);
        Img("tip product", c.TipObj.transform, 0, 0, null);
        // AnimatorBreakeObj holds a controller, not an object.
        c.AnimatorBreakeObj = new RuntimeAnimatorController("break");
        c.TutorialAnim = Hand(t, false);
        c.SoundTrack = Sound("truck sound", t);
        c.ErrorSound = Sound("error sound", t);
        // The quest panel covers the shelves until it is closed.
        GameObject panel = Img("QuestPanel", t, 0, 0, new Sprite("quest panel")).gameObject;
        Anim(panel);
        c.QuestSprite = Sprites("quest", 4);
        // The quest image starts without a sprite; QuestSprite offers four.
        c.QuestImage = Img("Quest", panel.transform, 0, 0, null);
    }

    static void Challenge3(GameObject stage, GameManager game)
    {
        Challenge3 c = stage.AddComponent<Challenge3>();
        Transform t = stage.transform;
        c.gameManager = game;
        c.AllSpriteFruit = Sprites("fruit", 8);
        c.AnimatorFruit = new RuntimeAnimatorController("fruit");
        c.FruitJump = new AudioClip("fruit jump");
        c.BarcodeSprite = new Sprite("barcode");
        // The register starts hidden; Anim returns its Animator, so the field keeps the object.
        c.CashRegister = Anim(Img("Register", t, 0, 2, new Sprite("register"), false).gameObject).gameObject;
        c.CharFaceImage = Img("Face", t, -6, 3, new Sprite("face 0"));
        c.FacesChar = Sprites("face", 3);
        // More than 2 units from the fruit's spawn point (4.47, -1.78).
        c.Truck = Img("Truck", t, -5, -2, new Sprite("truck")).transform;
        // Eight hidden fruit in two rows of four inside the truck: fruit 6 is at local (-0.6 + 2 *
        // 0.4, 0.2 - 0.3) = (0.2, -0.1).
        c.TruckFruit = Enumerable.Range(0, 8).Select(i => Img("truck fruit " + i, c.Truck, -0.6f + i % 4 * 0.4f, 0.2f - i / 4 * 0.3f, c.AllSpriteFruit[i], false).gameObject).ToArray();
        c.displayPrice = Label("Price", t, 0, 3.5f);
        // Eight fruit buttons 1.5 apart along y -4, from x -5.25 to 5.25, kept only as children.
        for (int i = 0; i < 8; i++) Button(Img("fruit button " + i, t, -5.25f + i * 1.5f, -4, c.AllSpriteFruit[i]));
        c.TutorialObj = Hand(t, false).gameObject;
        // The wait image starts hidden.
        c.WaitImage = Img("Wait", t, 0, 0, new Sprite("wait"), false).gameObject;
        c.CodeBreakeSound = Sound("beep sound", t);
        c.ErrorSound = Sound("error sound", t);
    }

    static void Challenge4(GameObject stage)
    {
        // This stage's script is given no GameManager.
        Challenge4 c = stage.AddComponent<Challenge4>();
        Transform t = stage.transform;
        // Four sweets at x -5, -2.5, 0 and 2.5.
        c.targetsCandy = Enumerable.Range(0, 4).Select(i => Img("sweets " + i, t, -5 + 2.5f * i, 2.5f, new Sprite("sweets " + i)).transform).ToArray();
        c.SpriteCandyFromBlade = Sprites("scoop sweet", 4);
        c.SpriteCandyFromBank = Sprites("jar sweet", 4);
        c.targetsBank = Img("Jar", t, 5, -2.5f, new Sprite("jar")).transform;
        // Four hidden, empty sweets stacked in the jar from local y -0.5 upward in steps of 0.3.
        c.CandyFromBack = Enumerable.Range(0, 4).Select(i => Img("jar sweet " + i, c.targetsBank, 0, -0.5f + 0.3f * i, null, false)).ToArray();
        // The scoop has a handle and a hidden sweet as children.
        GameObject blade = Anim(Img("Scoop", t, 0, -1, new Sprite("scoop")).gameObject).gameObject;
        Obj("scoop handle", blade.transform, 0, -0.5f);
        Img("scoop sweet", blade.transform, 0, 0.2f, null, false);
        c.Blade = blade.transform;
        c.HeadChar = Img("Face", t, -6, 3, new Sprite("face 0"));
        c.SpriteHeadChar = Sprites("face", 2);
        c.starParticle = Obj("star burst", t, 5, -1).AddComponent<ParticleSystem>();
        c.starParticle.gameObject.AddComponent<AudioSource>();
        c.TutorialObj = Hand(t, false).gameObject;
        // Sound order: scoop, take, drop.
        c.Sounds = new[] { Sound("scoop sound", t), Sound("take sound", t), Sound("drop sound", t) };
    }

    static void Challenge5(GameObject stage, GameManager game)
    {
        Challenge5 c = stage.AddComponent<Challenge5>();
        Transform t = stage.transform;
        c.gameManager = game;
        // Bins 4.5 apart and 3.2 below the origin, where a new dragged item appears.
        c.AllTrashBox = Enumerable.Range(0, 3).Select(i => Anim(Img("bin " + i, t, -4.5f + 4.5f * i, -3.2f, new Sprite("bin " + i)).gameObject).transform).ToArray();
        c.AllSpriteTrash = Sprites("rubbish", 6);
        // Six empty rubbish images from x -5 to 5, 2 apart; the six sprites are kept separately.
        c.AllTrashImage = Enumerable.Range(0, 6).Select(i => Img("rubbish " + i, t, -5 + 2 * i, 2.5f, null)).ToArray();
        c.TutorialObj = Hand(t, false).gameObject;
        c.TrashSound = Sound("bin sound", t);
        c.ErrorSound = Sound("error sound", t);
    }

    static void Challenge6(GameObject stage, GameManager game)
    {
        Challenge6 c = stage.AddComponent<Challenge6>();
        Transform t = stage.transform;
        c.gameManager = game;
        // Three hidden coin templates at the stage origin for values 1, 2 and 5, in that order.
        c.Coins = new[] { 1, 2, 5 }.Select(v => Anim(Img("coin template " + v, t, 0, 0, new Sprite("coin " + v), false).gameObject).gameObject).ToArray();
        c.potdon = Obj("Pot", t, -4, -2.5f).transform;
        // The pot is scaled to 0.01 and has no children here.
        c.potdon.localScale = new Vector3(0.01f, 0.01f, 1);
        c.trayCoins = Img("Tray", t, 0, -2.5f, new Sprite("tray")).transform;
        c.ProductImages = Sprites("goods", 3);
        // Three goods buttons at x 1, 3 and 5, each holding its price label 0.7 below, so
        // AllPriceText[i] belongs to goods i.
        c.AllPriceText = Enumerable.Range(0, 3).Select(i => Label("price " + i, Button(Img("goods " + i, t, 1 + 2 * i, 2.5f, c.ProductImages[i])).transform, 0, -0.7f)).ToArray();
        c.Dialog = Img("Dialog", t, 5, 4, new Sprite("speech bubble")).gameObject;
        // The wanted image inside the bubble starts without a sprite.
        Img("wanted", c.Dialog.transform, 0, 0, null);
        c.amountMoneyText = Label("Amount", t, 0, -4);
        Anim(c.amountMoneyText.gameObject);
        c.HeadCharacter = Img("Face", t, 6, 3, new Sprite("face 0"));
        c.HeatEmoji = Sprites("face", 2);
        c.trayProduct = Img("Customer", t, 6, 1.5f, new Sprite("customer")).transform;
        // The counter sits inside Shop at (3, -2.5); the product place on it has an Animator and a
        // hidden, empty bought product.
        Transform counter = Obj("Counter", Obj("Shop", t, 0, 0).transform, 3, -2.5f).transform;
        c.Lotoc = Anim(Obj("Product place", counter, 0, 0)).gameObject;
        Img("bought product", c.Lotoc.transform, 0, 0, null, false);
        c.TutorialObj = Hand(t, false).gameObject;
        // The hand image sits inside the Hand object, which is itself a hand image.
        Img("hand", c.TutorialObj.transform, 0, 0, new Sprite("hand"));
        // Sound order: drag, deliver, coin, buy.
        c.soundEffect = new[] { Sound("drag sound", t), Sound("deliver sound", t), Sound("coin sound", t), Sound("buy sound", t) };
        c.ErrorSound = Sound("error sound", t);
    }

    static void Challenge7(GameObject stage, GameManager game)
    {
        Challenge7 c = stage.AddComponent<Challenge7>();
        Transform t = stage.transform;
        c.gameManager = game;
        c.Puddle = Img("Puddle", t, 0, -2, new Sprite("puddle"));
        // Broom and puddle share y -2, the broom 5 to the left.
        c.Broom = Img("Broom", t, -5, -2, new Sprite("broom")).gameObject;
        c.TutorialObj = Hand(t, false).gameObject;
        c.SoundBroom = Sound("broom sound", t);
    }

    static void Challenge8(GameObject stage, Animator blackPanel, Admob_Runner admob)
    {
        Challenge8 c = stage.AddComponent<Challenge8>();
        Transform t = stage.transform;
        // Instead of a GameManager this stage gets the fade panel and the Admob runner.
        c.BlackPanel = blackPanel;
        c.admob = admob;
        c.ToySprite = Sprites("toy", 9);
        c.OtherSpriteSurprise = Sprites("surprise", 3);
        // Nine collection toys along y 4 from x -6 to 6, 1.5 apart.
        c.ToyObj = Enumerable.Range(0, 9).Select(i => Img("collection " + i, t, -6 + 1.5f * i, 4, c.ToySprite[i])).ToArray();
        foreach (Image toy in c.ToyObj)
        {
            // A dark grey tint at full alpha; each toy also gets an Animator.
            toy.color = new Color(0.2f, 0.2f, 0.2f, 1);
            Anim(toy.gameObject);
        }
        // Four table eggs from x -6 to -1.5.
        c.EggFromTable = Enumerable.Range(0, 4).Select(i => Img("table egg " + i, t, -6 + 1.5f * i, -3, new Sprite("egg"))).Select(egg => egg.gameObject).ToArray();
        c.CenterEggMashine = Img("Machine", t, 0, 1, new Sprite("egg machine")).transform;
        c.Lotoc = Obj("Chute", t, 0, -1).transform;
        // A hidden rolling egg sits in the chute.
        Anim(Img("rolling egg", c.Lotoc, 0, 0, new Sprite("egg"), false).gameObject);
        Button(Img("Exit", t, 7.5f, 4, new Sprite("exit")));

        // EggPanel starts hidden with an Animator; its parts follow.
        c.EggPanel = Anim(Obj("EggPanel", t, 0, 0, false)).gameObject;
        Transform panel = c.EggPanel.transform;
        c.BigEgg = Anim(Obj("BigEgg", panel, 0, 0));
        c.BackWall_Sprite = Sprites("back wall", 4);
        // Back wall, front wall and egg body are children of BigEgg and each starts on sprite 0 of
        // its four.
        c.BackWall_Image = Img("back wall", c.BigEgg.transform, 0, 0, c.BackWall_Sprite[0]);
        // The toy starts hidden, holding a light, a box and an empty image.
        c.Toy = Anim(Obj("Toy", panel, 0, 0, false)).gameObject;
        Obj("toy light", c.Toy.transform, 0, 0);
        Obj("toy box", c.Toy.transform, 0, 0);
        Img("toy", c.Toy.transform, 0, 0, null);
        c.ForwardWall_Sprite = Sprites("front wall", 4);
        c.ForwardWall_Image = Img("front wall", c.BigEgg.transform, 0, 0, c.ForwardWall_Sprite[0]);
        c.Sprite_EggBody_1 = Sprites("egg body", 4);
        c.EggBody_1 = Img("egg body", c.BigEgg.transform, 0, 0, c.Sprite_EggBody_1[0]);
        c.ToyPacker = Anim(Obj("ToyPacker", panel, 0, 0)).gameObject;
        c.ParticlePower = Obj("power", panel, 0, 0).AddComponent<ParticleSystem>();
        c.PerticleExplosion = Obj("explosion", panel, 0, 0).AddComponent<ParticleSystem>();
        c.ParticalStar = Obj("sparkles", panel, 0, 0).AddComponent<ParticleSystem>();
        // The field keeps the Button component, not its object.
        c.ADS_Button = Button(Img("ADS", panel, 3, -3, new Sprite("ads")));
        c.TutorialObj = Hand(t, false).gameObject;
    }

    static void Challenge9(GameObject stage, GameManager game, CashManager cash)
    {
        Challenge9 c = stage.AddComponent<Challenge9>();
        Transform t = stage.transform;
        c.gameManager = game;
        c.cashManager = cash;
        c.AllProduct = Sprites("item", 8);
        c.LazerSprites = Sprites("laser", 2);
        // Item j sits 2.2 * (4 - j) left of item 4, so each pack stop brings the next one to x = -5.
        c.ProductPack = Obj("Pack", t, -9, -1);
        // Item j sits at local -8.8 + 2.2 * j, so with the pack at x -9 the items start at world x
        // -17.8 to -9.
        c.SelectedPoductImage = Enumerable.Range(0, 5).Select(j => Img("scan item " + j, c.ProductPack.transform, -8.8f + 2.2f * j, 0, null)).ToArray();
        foreach (Image item in c.SelectedPoductImage) Anim(item.gameObject);
        c.animatorDragFruit = new RuntimeAnimatorController("drag item");
        // The bag sits at (6, -3).
        c.dragFruitPack = Obj("Bag", t, 6, -3).transform;
        // The laser's local rest point (360, -117) is world (6.4, 2.6); its ray is 1.5 below it.
        Transform holder = Obj("LaserHolder", t, 2.8f, 3.77f).transform;
        // The 0.01 scale makes the laser's, ray's and beam's local offsets hundredths of a world
        // unit.
        holder.localScale = new Vector3(0.01f, 0.01f, 1);
        c.LazerObj = Img("Laser", holder, 360, -117, c.LazerSprites[0]).gameObject;
        // Ray and beam start hidden below the laser; the ray has an Animator.
        c.RayTransform = Anim(Obj("ray", c.LazerObj.transform, 0, -150, false)).transform;
        Img("beam", c.LazerObj.transform, 0, -75, new Sprite("beam"), false);
        c.SmileImage = Img("Face", t, -6, 3, new Sprite("face 0"));
        c.SmileSprites = Sprites("face", 2);
        c.PriceText = Label("Price", t, 0, 3.5f);
        // Sound order: scan, beep.
        c.SoundEffect = new[] { Sound("scan sound", t), Sound("beep sound", t) };
        c.TutorialObj = Hand(t, false).gameObject;
        Obj("hand idle", c.TutorialObj.transform, 0, 0);
        // Of the two hand children, the idle one starts shown and the drag one hidden.
        Obj("hand drag", c.TutorialObj.transform, 0, 0, false);
    }

    static CashManager Cash(GameObject stage)
    {
        CashManager c = stage.AddComponent<CashManager>();
        Transform t = stage.transform;
        // Notes and coins are both listed from the highest value down.
        c.AllMoneyPaperSprite = new[] { new Sprite("note 10"), new Sprite("note 5"), new Sprite("note 1") };
        c.AllMoneyCoinSprite = new[] { new Sprite("coin 5"), new Sprite("coin 2"), new Sprite("coin 1") };
        c.Table = Img("Table", t, 0, 3, new Sprite("table")).transform;
        c.objMoney = Obj("Money", c.Table, 0, 0);
        c.cashAnimator = Anim(Img("Till", t, 0, -3, new Sprite("till")).gameObject);
        // In the slot order of DropMoney's comment, 2 apart.
        string[] slots = { "1 coin", "2 coin", "5 coin", "1 note", "5 note", "10 note" };
        // Six slots along the till, 2 apart: slot i at local x -5 + 2 * i, so "5 note" is at x 3.
        c.Lotocs = Enumerable.Range(0, 6).Select(i => Obj("slot " + slots[i], c.cashAnimator.transform, -5 + 2 * i, 0).transform).ToArray();
        // Range(3, 3) gives 3, 4 and 5, so clips sit only on the note slots and ClipsAnim[0] is on
        // "1 note".
        c.ClipsAnim = Enumerable.Range(3, 3).Select(i => Anim(Obj("clip", c.Lotocs[i], 0, 0.5f))).ToArray();
        c.TutorialObj = Hand(t, false).gameObject;
        c.SoundEffect = new[] { Sound("paper sound", t), Sound("coin sound", t) };
        return c;
    }

    static GameObject Obj(string name, Transform parent, float x, float y, bool active = true)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the local values, so the position set next is relative to the
        // parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector2(x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The sprite may be null, leaving an empty image.
    /// </summary>
    static Image Img(string name, Transform parent, float x, float y, Sprite sprite, bool active = true)
    {
        Image image = Obj(name, parent, x, y, active).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static Text Label(string name, Transform parent, float x, float y)
    {
        return Obj(name, parent, x, y).AddComponent<Text>();
    }

    static Animator Anim(GameObject go) => go.AddComponent<Animator>();

    static Animator Sounding(Animator animator)
    {
        animator.gameObject.AddComponent<AudioSource>();
        return animator;
    }

    static Button Button(Image image) => image.gameObject.AddComponent<Button>();

    /// <summary>
    /// Every stage's hand is named "Hand" and sits at the stage origin.
    /// </summary>
    static Animator Hand(Transform stage, bool active) => Anim(Img("Hand", stage, 0, 0, new Sprite("hand"), active).gameObject);

    /// <summary>
    /// Each sound gets its own child object at the parent's origin.
    /// </summary>
    static AudioSource Sound(string name, Transform parent) => Obj(name, parent, 0, 0).AddComponent<AudioSource>();

    /// <summary>
    /// Names run "prefix 0" to "prefix count-1": Sprites("face", 3) gives face 0, face 1 and face
    /// 2.
    /// </summary>
    static Sprite[] Sprites(string prefix, int count) => Enumerable.Range(0, count).Select(i => new Sprite(prefix + " " + i)).ToArray();
}
