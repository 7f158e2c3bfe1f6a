/*
 * Plays each of the scene's challenges through the GameTest helpers and checks both the winning
 * path and what a wrong move does. Wrong products, fruit, bins and sweep directions leave the
 * stage unfinished, and coins and cash must add up exactly. The egg stage is checked with ads, a
 * key press and a full set of saved toys. Tests that need random quests call FreePlay first; the
 * rest run in the tutorial, where some of them check fixed quests and prices.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void Challenge1TutorialAsksForFixedProductsAndEndsAfterFive()
    {
        ToScroll();
        OpenStage(0);
        // In the tutorial the quests come in this fixed order, and the fifth product completes the
        // stage.
        foreach (int product in new[] { 1, 7, 2, 3, 11 })
        {
            Assert.False(Completed);
            Assert.Equal("product " + product, SpriteOf("Quest"));
            LoadProduct(product);
        }
        Assert.True(Completed);
    }

    [Fact]
    public void Challenge1InFreePlaySixRightProductsEndItAndAWrongOneScoresNothing()
    {
        FreePlay();
        ToScroll();
        OpenStage(0);
        // Adding one modulo 12 always picks a product other than the requested one; quest 11 gives
        // product 0. The wrong product turns the face to face 2 and fills no slot.
        LoadProduct((Index(SpriteOf("Quest")) + 1) % 12);
        Assert.Equal("face 2", SpriteOf("Face"));
        Assert.Null(Find("slot 0"));
        // Five right products leave the stage open and the sixth completes it, so the wrong
        // product counted for nothing.
        for (int i = 0; i < 5; i++) LoadProduct(Index(SpriteOf("Quest")));
        Assert.False(Completed);
        LoadProduct(Index(SpriteOf("Quest")));
        Assert.True(Completed);
    }

    [Fact]
    public void Challenge2TheRightPairInReverseOrderEndsItWithNoErrorSound()
    {
        ToScroll();
        OpenStage(1);
        Call("CloseQuest");
        Wait(0.6f);
        int[] pair = QuestPair();
        LoadGrocery(pair[1]);
        LoadGrocery(pair[0]);
        Assert.True(Completed);
        Assert.False(Find("error sound").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Challenge2AWrongPairBreaksADropBeforeItIsBackIsRefusedAndAfterTheSecondTheTipShowsAMissingProduct()
    {
        FreePlay();
        ToScroll();
        OpenStage(1);
        Call("CloseQuest");
        Wait(0.6f);
        int[] pair = QuestPair();
        // Takes the first two of products 0–9 outside the pair; pair {2, 9} gives {0, 1}.
        int[] wrong = Enumerable.Range(0, 10).Except(pair).Take(2).ToArray();
        LoadGrocery(wrong[0]);
        LoadGrocery(wrong[1]);
        // After a wrong pair no slot shows and dragObj 0 is still present when the right product
        // is dropped. Two seconds later dragObj 0 is gone and both groceries are back.
        Assert.Null(Find("slot 0"));
        Assert.NotNull(Find("dragObj 0"));
        LoadGrocery(pair[0]);
        Wait(2);
        Assert.Null(Find("dragObj 0"));
        Assert.NotNull(Find("grocery " + wrong[0]));
        Assert.NotNull(Find("grocery " + pair[0]));
        // The tip appears only after a second wrong pair, and then shows the first product of the
        // right pair.
        Assert.Null(Find("Tip"));
        LoadGrocery(wrong[0]);
        LoadGrocery(wrong[1]);
        Assert.Equal("grocery " + pair[0], SpriteOf("tip product"));
        Assert.False(Completed);
    }

    [Fact]
    public void Challenge3WrongFruitAngersAMissedBarcodeBringsTheRegisterBackAndFiveFruitsEndIt()
    {
        FreePlay();
        ToScroll();
        OpenStage(2);
        // One past the shown fruit modulo 8 is always a different fruit.
        Call("SelectFruit", (Index(SpriteOf("fruit")) + 1) % 8);
        Assert.Equal("face 2", SpriteOf("Face"));
        ChooseFruit();
        // Releasing the barcode 3 units above the fruit leaves the register in place and creates
        // no code.
        Drag(At("Register"), At("fruit") + new Vector2(0, 3), () => Call("DragBarcode"));
        Assert.NotNull(Find("Register"));
        Assert.Null(Find("code"));
        Finish3(5);
        Assert.True(Completed);
    }

    [Fact]
    public void Challenge4FourSweetsScoopedAndEmptiedOverTheJarEndIt()
    {
        ToScroll();
        OpenStage(3);
        Finish4();
        Assert.True(Completed);
        Assert.Equal(Enumerable.Range(0, 4).Select(i => "jar sweet " + i), Enumerable.Range(0, 4).Select(i => SpriteOf("jar sweet " + i)));
    }

    [Fact]
    public void Challenge5ItemsGoToTheirOwnBinsAndAnotherBinSendsThemBack()
    {
        ToScroll();
        OpenStage(4);
        // Picks the bin one past the right one modulo 3; a right bin of 2 gives bin 0.
        int other = (Bin(Index(SpriteOf("rubbish 0"))) + 1) % 3;
        DropRubbish(0, other);
        Assert.NotNull(Find("rubbish 0"));
        // The wrong bin plays its fail state and the item stays where it was.
        Assert.Equal("fail", Find("bin " + other).GetComponent<Animator>().state);
        Assert.False(Completed);
        Finish5();
        Assert.True(Completed);
    }

    [Fact]
    public void Challenge6CoinsAddUpToThePriceAndOnlyTheExactSumBuys()
    {
        FreePlay();
        ToScroll();
        OpenStage(5);
        Wait(1);
        int wanted = Index(SpriteOf("wanted"));
        int price = int.Parse(Find("price " + wanted).GetComponent<Text>().text.TrimEnd('$'));
        // Each coin name begins with its value digit, so summing those digits over the pot gives
        // the price.
        Assert.Equal(price, PotCoins().Sum(coin => coin.name[0] - '0'));
        Call("ButtonBuy", wanted);
        // Buying before paying fails on the amount and hands out no product.
        Assert.Equal("fail", Find("Amount").GetComponent<Animator>().state);
        Assert.Null(Find("bought product"));
        PayCoins();
        Assert.Equal(price + "$", Find("Amount").GetComponent<Text>().text);
        Call("ButtonBuy", wanted);
        Wait(0.6f);
        Assert.Equal("goods " + wanted, SpriteOf("bought product"));
        Deliver();
        // With one delivery already done, two more complete the stage.
        Finish6(2);
        Assert.True(Completed);
    }

    [Fact]
    public void Challenge6TutorialPriceOf16ComesAsThreeFivesAndAOne()
    {
        ToScroll();
        OpenStage(5);
        Wait(1);
        Assert.Equal("16$", Find("price 0").GetComponent<Text>().text);
        // The price of 16 comes as three 5 coins and one 1 coin, compared after sorting the names.
        Assert.Equal(new[] { "1coin", "5coin", "5coin", "5coin" }, PotCoins().Select(coin => coin.name).OrderBy(name => name));
    }

    [Fact]
    public void Challenge7SweepingRightOrUpFadesThePuddleLeftOrDownDoesNot()
    {
        ToScroll();
        OpenStage(6);
        // Left and down sweeps leave the puddle fully opaque.
        Sweep(new Vector2(-1, 0), 1);
        Sweep(new Vector2(0, -1), 1);
        Assert.Equal(1f, ImageOf("Puddle").color.a);
        Sweep(new Vector2(1, 0), 2);
        // Two seconds to the right (20 steps) fade it only part of the way; two more seconds
        // upward finish the stage.
        Assert.InRange(ImageOf("Puddle").color.a, 0.06f, 0.5f);
        Assert.False(Completed);
        Sweep(new Vector2(0, 1), 2);
        Assert.True(Completed);
        Assert.Null(Find("Puddle"));
    }

    [Fact]
    public void Challenge8TwelveTapsOpenTheEggAndEachAdOrKeyLBringsTheNextOne()
    {
        ToScroll();
        OpenStage(7);
        OpenEgg();
        // Opening the egg saves Toy<n> as 1 for the toy it shows.
        Assert.Equal(1, PlayerPrefs.GetInt("Toy" + Index(SpriteOf("toy"))));
        Call("Buttons", "ADS");
        Wait(1.5f);
        Assert.Contains("rewarded video shown", Output);
        Assert.Null(Find("EggPanel"));
        int closed = Closed();
        OpenEgg();
        Call("Buttons", "ADS");
        Wait(1.5f);
        // A second ad doubles the VIDEO CLOSED count, so each ad prints it the same number of
        // times.
        Assert.Equal(2 * closed, Closed());
        OpenEgg();
        Assert.NotNull(Find("EggPanel"));
        // Key L closes the egg panel just as an ad does.
        Commands.Run("key L");
        Wait(1);
        Assert.Null(Find("EggPanel"));
        Call("Buttons", "Exit");
        Wait(1);
        Assert.NotNull(Find("sign 7"));
    }

    int Closed() => Output.Split("VIDEO CLOSED").Length - 1;

    [Fact]
    public async Task Challenge8WithAllNineToysSavedTheFirstEggHoldsAFillerSurprise()
    {
        for (int i = 0; i < 9; i++) PlayerPrefs.SetInt("Toy" + i, 1);
        ToScroll();
        OpenStage(7);
        // The egg is opened on a worker task with a 60 s limit, so a hang fails the test instead
        // of blocking it.
        Task open = Task.Run(OpenEgg);
        Assert.Same(open, await Task.WhenAny(open, Task.Delay(TimeSpan.FromSeconds(60))));
        Assert.StartsWith("surprise ", SpriteOf("toy"));
    }

    [Fact]
    public void Challenge9ScansFiveProductsAndHandsTheTotalToTheTill()
    {
        ToScroll();
        OpenStage(8);
        Finish9();
        Assert.True(Completed);
        int price = int.Parse(Find("Price").GetComponent<Text>().text.TrimEnd('$'));
        Assert.InRange(price, 20, 65);
        // The scanned total on the Price label must match the AllPrice held by the stage's cash
        // manager.
        Assert.Equal(price, UnityEngine.Object.FindObjectOfType<Challenge9>().cashManager.AllPrice);
    }

    [Fact]
    public void CashManagerSplitsThePriceGreedilyAndCountsOnlyPiecesOnTheirOwnSlots()
    {
        FreePlay();
        ToScroll();
        // Setting the price to 18 before opening stage 9 gives the greedy split 10, 5, 2, 1.
        UnityEngine.Object.FindObjectOfType<MainScroll>().AllStage[9].GetComponent<CashManager>().AllPrice = 18;
        OpenStage(9);
        Assert.Equal(new[] { "10", "5", "2", "1" }, Money().Select(piece => piece.Split(' ')[0]));
        Vector2 start = Commands.Tap("10 coin").transform.position;
        Pay("10 coin", "slot 5 note");
        // A piece dropped on a slot of another value goes back to where it started.
        Assert.True(Vector2.Distance(start, Commands.Tap("10 coin").transform.position) < 0.001f);
        string[] pieces = Money();
        foreach (string piece in pieces.Take(3)) Pay(piece, Slots[piece]);
        // Three pieces on their own slots are not enough; the fourth completes the stage.
        Assert.False(Completed);
        Pay(pieces[3], Slots[pieces[3]]);
        Assert.True(Completed);
    }
}
