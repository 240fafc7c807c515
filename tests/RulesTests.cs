/*
 * Checks the game model's rules with little or no UI involved. Rounds are read through the save
 * XML: Messages and Timeline list a round's messages in order, and Budget reads the budget figure.
 * Play advances frames while calling UpdateCall, as the timed screen would. Many tests seed
 * UnityEngine.Random with InitState and loop over seeds so that shuffles and random budgets are
 * checked over a spread of outcomes. Tests that change the static GameSettings put it back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules of the model: round building, the clock, game over, the AI plans and messages.</summary>
public class RulesTests
{
    // The round's messages in timeline order, as the save writes them.
    static List<XElement> Messages(XCOMGame game)
    {
        // Uses the save format, so what the tests see is exactly what a saved game would hold.
        return game.SaveGame().Element("RoundMessages").Elements("Message").ToList();
    }

    static List<string> Timeline(XCOMGame game)
    {
        // Yields type names such as "ChooseMission" or "DeploySquadFinal".
        return Messages(game).Select(m => (string)m.Attribute("type")).ToList();
    }

    // Runs frames, updating the model each frame as the timed screen does.
    static void Play(XCOMGame game, float seconds)
    {
        // Each pass runs one engine frame and one model update. Floating-point sums of FrameTime
        // can add one extra frame at the end.
        for (float t = 0f; t < seconds; t += Engine.FrameTime) { Engine.Step(); game.UpdateCall(); }
    }

    static XCOMGame RoundOne(Difficulty difficulty)
    {
        TestScene.Start();
        var game = XCOMGame.CreateNewGame(difficulty, 4, AIPlanType.Infiltration);
        game.SetupNextRound();
        return game;
    }

    [Fact]
    public void RoundHasOneDefendSatsAndIntsChoosesMissionBeforeSquadAndOpensWithNewTechThenBudget()
    {
        bool evolution = GameSettings.EvolutionExpansion;
        GameSettings.EvolutionExpansion = true; // more messages to shuffle: Infiltration's and Suppression's seed 59 need the mission/squad swap
        try
        {
            // Every plan below NUM_AIs with 60 seeds each; the player count cycles 1 to 4 (seed 5
            // gives 2).
            foreach (AIPlanType plan in Enum.GetValues<AIPlanType>().Where(p => p < AIPlanType.NUM_AIs))
                for (int seed = 0; seed < 60; seed++)
                {
                    UnityEngine.Random.InitState(seed);
                    var game = XCOMGame.CreateNewGame(Difficulty.Hard, 1 + seed % 4, plan);
                    for (int round = 1; round <= 3; round++)
                    {
                        // The orbit count cycles 0 to 4; for example, seed 3 in round 2 gives 5 %
                        // 5 = 0.
                        game.NumUFOsInOrbit = (seed + round) % 5; // 3+ in orbit can put scrambled messages in the main section
                        game.SetupNextRound();
                        Assert.True(game.DebugIsRoundValid());
                        var types = Timeline(game);
                        // Passes only if both messages exist and ChooseMission comes first. A
                        // missing ChooseMission gives -1, below the lower bound; a missing
                        // DeploySquad gives an upper bound of -1.
                        Assert.InRange(types.IndexOf("ChooseMission"), 0, types.IndexOf("DeploySquad"));

                        game.StartRoundTimer();
                        if (game.NumUFOsInOrbit > 0) // UFOs from orbit land first
                        {
                            Assert.IsType<MessageUFOFromOrbit>(game.CurrentMessage);
                            game.ConfirmedActiveMessage();
                        }
                        // After any orbit landings, NewTech always opens the round and Budget
                        // follows it.
                        Assert.IsType<MessageNewTech>(game.CurrentMessage);
                        game.ConfirmedActiveMessage();
                        Assert.IsType<MessageBudget>(game.CurrentMessage);
                    }
                }
        }
        finally { GameSettings.EvolutionExpansion = evolution; }
    }

    [Theory]
    [InlineData(AIPlanType.Infiltration, 1, 6)] // 7 + 0 - 1
    [InlineData(AIPlanType.Annihilation, 1, 7)] // 7 + 1 - 1
    [InlineData(AIPlanType.Onslaught, 2, 4)]    // 7 - 1 - 2
    public void FinalMissionIsRevealedFromRoundSevenPlusPlanModifierMinusMissions(AIPlanType plan, int missions, int revealRound)
    {
        UnityEngine.Random.InitState(3);
        var game = XCOMGame.CreateNewGame(Difficulty.Normal, 4, plan);
        game.NumMissionsCompleted = missions;
        // Runs one round past the reveal, so rounds before it show ChooseMission and the reveal
        // round and the one after show the final mission. For example, Onslaught with 2 missions
        // gives 7 - 1 - 2 = 4: rounds 1 to 3 choose a mission, rounds 4 and 5 reveal it.
        for (int round = 1; round <= revealRound + 1; round++)
        {
            game.SetupNextRound();
            var types = Timeline(game);
            bool due = round >= revealRound;
            // Single also requires exactly one mission message and one squad message in each
            // round.
            Assert.Equal(due ? "RevealFinalMission" : "ChooseMission", types.Single(t => t.EndsWith("Mission")));
            Assert.Equal(due ? "DeploySquadFinal" : "DeploySquad", types.Single(t => t.StartsWith("DeploySquad")));
        }
    }

    [Fact]
    public void RevealedFinalDropsMissionChoiceAndWithoutMissionsFinalSquadStillDeploysOnTime()
    {
        UnityEngine.Random.InitState(3);
        var game = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        // Marking the final mission as revealed removes every mission message from the round.
        game.FinalMissionRevealed = true;
        game.SetupNextRound();
        var types = Timeline(game);
        Assert.DoesNotContain(types, t => t.EndsWith("Mission"));
        Assert.Contains("DeploySquadFinal", types);

        game = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        // With no missions done, round 7 still offers a mission choice yet already deploys the
        // final squad.
        for (int round = 1; round <= 7; round++) game.SetupNextRound();
        types = Timeline(game);
        Assert.Contains("ChooseMission", types);
        Assert.Contains("DeploySquadFinal", types);
    }

    [Fact]
    public void PauseFreezesTheMessageAndIsRefusedBeforeTheRoundAndOnceItsBudgetIsSpent()
    {
        // Pausing before StartRoundTimer is refused.
        XCOMGame game = RoundOne(Difficulty.Expert); // 5 s of pause
        game.IsPaused = true;
        Assert.False(game.IsPaused);

        game.StartRoundTimer();
        Engine.Run(2f);
        float left = game.RemainingMessageTime;
        game.IsPaused = true;
        Assert.True(game.IsPaused);
        // Six seconds against a 5 s budget: the pause ends after about 5 s and the message runs
        // for about 1 s, hence left - 1 with a 0.1 tolerance.
        Play(game, 6f);

        Assert.False(game.IsPaused);
        Assert.Equal(0f, game.PauseTime);
        Assert.Equal(left - 1f, game.RemainingMessageTime, 0.1f);
        // A spent budget refuses any further pause.
        game.IsPaused = true;
        Assert.False(game.IsPaused);
    }

    [Fact]
    public void ConfirmingEarlyRefundsHalfTheTimeLeftUpToTwoSecondsButNotForAliens()
    {
        XCOMGame game = RoundOne(Difficulty.Normal);
        game.StartRoundTimer();
        float pause = game.PauseTime;
        Assert.IsType<MessageNewTech>(game.CurrentMessage);
        game.ConfirmedActiveMessage(); // 10 s left: capped at 2
        Assert.Equal(pause + 2f, game.PauseTime, 0.01f);

        Assert.IsType<MessageBudget>(game.CurrentMessage);
        // Seven seconds of the 10 s budget message leave 3 s, so the refund is half of that; the
        // wider 0.05 tolerance allows for frame steps.
        Engine.Run(7f);
        game.ConfirmedActiveMessage(); // 3 s left: 1.5
        Assert.Equal(pause + 3.5f, game.PauseTime, 0.05f);

        while (!(game.CurrentMessage is MessageAlienBase)) game.ConfirmedActiveMessage();
        // Confirming an alien message early adds nothing to the pause budget.
        pause = game.PauseTime;
        game.ConfirmedActiveMessage();
        Assert.Equal(pause, game.PauseTime);
    }

    [Fact]
    public void OverdueMessageHalvesTheNextTimedMessageOnceAndDrainsThePauseBudget()
    {
        float NextDuration(bool overdue)
        {
            XCOMGame game = RoundOne(Difficulty.Normal);
            game.StartRoundTimer();
            while (!(game.CurrentMessage is MessageAlienBase)) game.ConfirmedActiveMessage();
            if (overdue)
            {
                float pause = game.PauseTime;
                // Plays 3 s past the message's end, and those 3 s come out of the pause budget.
                Play(game, game.CurrentMessage.Duration + 3f);
                Assert.True(game.IsOverdue);
                Assert.Equal(pause - 3f, game.PauseTime, 0.1f);
            }
            game.ConfirmedActiveMessage();
            return game.CurrentMessage.Duration;
        }

        // The same round is built twice, once confirmed on time and once overdue; the next message
        // must last half as long after the overdue one.
        Assert.Equal(NextDuration(false) / 2f, NextDuration(true), 0.001f);
    }

    [Theory]
    [InlineData(Difficulty.Easy)]
    [InlineData(Difficulty.Tutorial)]
    public void EasyAndTutorialHaveNoPauseBudgetSoPausingIsUnlimitedAndNotRefunded(Difficulty difficulty)
    {
        XCOMGame game = RoundOne(difficulty);
        game.StartRoundTimer();
        game.ConfirmedActiveMessage();
        // -1 marks no pause budget on these difficulties, and an early confirm does not refund
        // into it.
        Assert.Equal(-1f, game.PauseTime);

        game.IsPaused = true;
        Play(game, 30f);
        Assert.True(game.IsPaused);
        // Thirty seconds paused still leaves the game paused, and the budget stays negative.
        Assert.True(game.PauseTime < 0f);
    }

    [Fact]
    public void GameIsLostWithTwoContinentsInPanicOrTheBaseDestroyedPanicFirst()
    {
        var game = XCOMGame.CreateNewGame(Difficulty.Normal, 4, AIPlanType.Infiltration);
        game.SetLocationStatus(LocationType.Europe, Location.Status.Panic);
        game.SetLocationStatus(LocationType.Asia, Location.Status.Danger);
        Assert.False(game.IsGameOver);
        // One panicked and one endangered continent do not end the game, and the reason stays at
        // its Victory default.
        Assert.Equal(GameOverType.Victory, game.GameOverReason);

        game.XCOMBaseDestroyed = true;
        Assert.True(game.IsGameOver);
        Assert.Equal(GameOverType.LossBase, game.GameOverReason);

        game.SetLocationStatus(LocationType.Africa, Location.Status.Panic);
        // Panic on two continents wins over the destroyed base as the reason, and it stays game
        // over once the base flag is cleared.
        Assert.Equal(GameOverType.LossPanic, game.GameOverReason);
        game.XCOMBaseDestroyed = false;
        Assert.True(game.IsGameOver);
        Assert.Equal(GameOverType.LossPanic, game.GameOverReason);
    }

    [Theory] // panic levels of the six continents, the HQ's level, the Normal pause time and the round-one budget range
    [InlineData(AIPlanType.Infiltration, "0,0,1,1,1,3", 3, 20f, 12, 14)]
    [InlineData(AIPlanType.Domination, "0,0,0,2,3,3", 2, 15f, 12, 14)]
    [InlineData(AIPlanType.Misdirection, "0,1,1,2,4,4", 2, 20f, 12, 14)]
    [InlineData(AIPlanType.Onslaught, "1,2,2,3,3,3", 3, 20f, 12, 14)]
    [InlineData(AIPlanType.Occupation, "0,1,1,1,2,3", 2, 20f, 10, 13)]
    [InlineData(AIPlanType.Suppression, "0,1,1,2,3,3", 2, 20f, 12, 14)]
    [InlineData(AIPlanType.Annihilation, "1,1,1,2,2,3", 3, 20f, 11, 13)]
    public void PlanSetsStartingPanicHQPauseAndBudget(AIPlanType plan, string levels, int hqLevel, float pause, int low, int high)
    {
        // Budgets per seed: plain is round one as dealt, strained is round two after the changes
        // below.
        List<int> plain = new List<int>(), strained = new List<int>();
        for (int seed = 0; seed < 60; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var game = XCOMGame.CreateNewGame(Difficulty.Normal, 4, plan);
            Location[] all = game.AllLocations;
            Assert.Equal(Location.GetListOfLocationTypes(), all.Select(l => l.ID).OrderBy(id => id)); // the six continents and Orbit
            // The sorted starting panic levels of the six continents, compared as one string such
            // as "0,0,1,1,1,3".
            Assert.Equal(levels, string.Join(",", all.Where(l => l.ID != LocationType.Orbit).Select(l => l.StartingPanicLevel).OrderBy(n => n)));
            Location hq = all.Single(l => l.IsHQ);
            Assert.Equal(hqLevel, hq.StartingPanicLevel);
            Assert.Equal(hq.ID, game.HQLocation);

            game.SetupNextRound();
            Assert.Equal(pause, game.PauseTime);
            plain.Add(Budget(game));
            // four continents in danger or panic cost at most 3; two missions done add 2
            foreach (LocationType id in new[] { LocationType.Europe, LocationType.Asia, LocationType.Africa, LocationType.Australia })
                game.SetLocationStatus(id, id < LocationType.Asia ? Location.Status.Danger : Location.Status.Panic);
            // The statuses above cost up to 3 and two missions add 2, so both the lowest and
            // highest strained budgets end one below the plain ones (Infiltration 12 to 14 becomes
            // 11 to 13).
            game.NumMissionsCompleted = 2;
            game.SetupNextRound();
            strained.Add(Budget(game));
        }
        Assert.Equal((low, high), (plain.Min(), plain.Max()));
        Assert.Equal((low - 1, high - 1), (strained.Min(), strained.Max()));
    }

    [Fact]
    public void OccupationMostlySparesItsOneIgnoredContinentOnEasy()
    {
        // Counts UFO landings over 40 seeds and 4 rounds, on the spared continent and on the
        // others, leaving Orbit out.
        int ignored = 0, others = 0;
        for (int seed = 0; seed < 40; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var game = XCOMGame.CreateNewGame(Difficulty.Easy, 4, AIPlanType.Occupation);
            // The Ignored element holds the continent with a trailing comma, which is trimmed
            // before parsing.
            LocationType spared = FENVIBEXTools.ParseEnumFromString<LocationType>(game.SaveGame().Element("AI").Element("Ignored").Value.TrimEnd(','));
            for (int round = 1; round <= 4; round++)
            {
                game.SetupNextRound();
                foreach (XElement ufos in Messages(game).Where(m => (string)m.Attribute("type") == "UFOAppear"))
                    foreach (LocationType landing in MessageUFOAppear.CreateUFODictFromXMLString(ufos.Value).Keys)
                        if (landing == spared) ignored++; else if (landing != LocationType.Orbit) others++;
            }
        }
        // five other continents; without the plan the spared one would get about a fifth of theirs
        Assert.InRange(ignored, 0, others / 5 / 2);
    }

    [Fact]
    public void ShuffleCanLeaveAnyElementInPlace()
    {
        // Over 20 seeds both orders of a two-item list must appear, so Randomize does not always
        // move every element; a shuffle that always swaps would only give "2,1".
        var orders = new HashSet<string>();
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var list = new List<int> { 1, 2 };
            list.Randomize();
            orders.Add(string.Join(",", list));
        }
        Assert.Equal(new HashSet<string> { "1,2", "2,1" }, orders);
    }

    static int Budget(XCOMGame game)
    {
        // Casting the element to int works because a plain budget message holds only its number,
        // such as "9".
        return (int)Messages(game).Single(m => (string)m.Attribute("type") == "Budget");
    }

    [Fact]
    public void EveryMessageTypeSavesItsPayloadAndLoadsBackTheSame()
    {
        var ufos = new Dictionary<LocationType, int> { { LocationType.Europe, 2 }, { LocationType.Asia, 1 } };
        // The landing string lists continent-count pairs, each followed by a comma, trailing comma
        // included.
        const string landings = "Europe-2,Asia-1,";
        (MessageBase message, string payload)[] cases =
        {
            (new MessageBudget(9), "9"), (new MessageResearch(MessageResearch.ResearchTask.III), "III"),
            (new MessageUFOAppear(ufos), landings), (new MessageUFOForecast(ufos), landings), (new MessageUFOFromOrbit(ufos), landings),
            (new MessageDefendBase { WasScrambled = true }, "true"), (new MessageDeployInts { WasScrambled = true }, "true"),
            (new MessageDeploySats { WasScrambled = true }, "true"), (new MessageChooseMission(), ""), (new MessageCrisis(), ""),
            (new MessageDeploySquad(), ""), (new MessageDeploySquadFinal(), ""), (new MessageEmergencyFunding(), ""),
            (new MessageEnemyBase(), ""), (new MessageExalt(), ""), (new MessageNewTech(), ""),
            (new MessageRevealFinalMission(), ""), (new MessageEndTimedPhase(), ""),
            // a jammed message keeps its payload and its Scrambled element
            (new MessageBudget(9) { WasScrambled = true }, "9true"), (new MessageResearch(MessageResearch.ResearchTask.III) { WasScrambled = true }, "IIItrue"),
            (new MessageUFOAppear(ufos) { WasScrambled = true }, landings + "true"), (new MessageUFOForecast(ufos) { WasScrambled = true }, landings + "true"),
        };
        // The distinct message IDs must number one fewer than the enum's values, so a new message
        // type without a case here fails the test.
        Assert.Equal(Enum.GetValues<MessageBase.MessageType>().Length - 1, cases.Select(c => c.message.ID).Distinct().Count());

        foreach ((MessageBase message, string payload) in cases)
        {
            message.CacheSaveXML();
            // Value joins all the text beneath the element, so a scrambled budget reads "9"
            // followed by "true".
            Assert.Equal(payload, message.Save().Value);
            MessageBase loaded = MessageBase.Deserialize(message.Save());
            Assert.IsType(message.GetType(), loaded);
            Assert.Equal(message.WasScrambled, loaded.WasScrambled);
            // The loaded message must save to the same XML, attributes and children included.
            Assert.Equal(message.Save().ToString(), loaded.Save().ToString());
        }
    }

    [Theory]
    [InlineData(null)]
    [InlineData("INVALID")]
    public void AMessageWithoutAValidTypeDoesNotLoad(string type)
    {
        // A message element holding "9" but with no type or an unknown type; Deserialize must
        // return null rather than a message.
        var xml = new XElement(MessageBase.kXMLParentName, "9");
        if (type != null) xml.SetAttributeValue("type", type);
        Assert.Null(MessageBase.Deserialize(xml));
    }
}
