using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's world is shared: one test at a time, each on a freshly loaded level.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly GameManager gm;

    /// <summary>
    /// Clears the axis and quit flag a previous test may have left. The first frame still updates
    /// the old world and builds the level at its end; the second runs Start and a first Update on
    /// the new objects. Time.frameCount is never reset, so Time.time keeps growing across tests.
    /// </summary>
    public GameTests()
    {
        Game.Register();
        Engine.axis = 0;
        Engine.quit = false;
        SceneManager.LoadScene(1);
        Engine.Frame();
        Engine.Frame();
        gm = Object.FindObjectOfType<GameManager>();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static float X(string name) => Find(name).transform.position.x;
    static float Y(string name) => Find(name).transform.position.y;
    static bool Playing(string name) => Get<AudioSource>(name).isPlaying;

    /// <summary>
    /// Runs seconds × 60 frames, rounded: Wait(1) is 60 frames, and Wait(5.1f) is 306.
    /// </summary>
    static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame();
    }

    /// <summary>
    /// Runs frames until done holds or the time runs out (by default 20 s, or 1200 frames), then
    /// returns one last check, so a timeout makes the surrounding Assert.True fail.
    /// </summary>
    static bool Until(Func<bool> done, float seconds = 20)
    {
        for (int i = (int)(seconds * 60); i > 0 && !done(); i--) Engine.Frame();
        return done();
    }

    /// <summary>
    /// A click, then one second for the ghost to move over.
    /// </summary>
    static void Possess(string body)
    {
        Engine.Click(Find(body));
        Wait(1);
    }

    // The electrician walks right, repairs the fault, rides up and leaves the elevator.
    static void RideUp()
    {
        Possess("Elettricista");
        Engine.axis = 1;
        Assert.True(Until(() => Y("Elettricista") == 5));
        Engine.axis = 0;
        Wait(3.5f);
    }

    [Fact]
    public void Title_waits_for_Space_then_loads_the_level()
    {
        // Each Run loads the title again. One second without input leaves the title in place,
        // while Space followed by six frames brings up the level.
        Game.Run(new StringReader("wait 1\n"));
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Game.Run(new StringReader("key Space\nwait 0.1\n"));
        Assert.NotNull(Object.FindObjectOfType<GhostSwitcher>());
    }

    [Fact]
    public void Level_starts_with_tip_one_and_a_full_time_bar()
    {
        Assert.False(gm.pause || gm.pauseMenu.activeSelf || gm.gameOver.activeSelf || gm.youWon.activeSelf);
        Assert.True(gm.tips.activeSelf);
        Assert.StartsWith("Sei molto debole", gm.tipsText.GetComponent<Text>().text);
        Assert.Equal(1, Get<Image>("TimeBar").fillAmount);
        Wait(5.1f);
        Assert.False(gm.tips.activeSelf);
    }

    [Fact]
    public void Clicking_a_body_in_sight_possesses_it()
    {
        Possess("Elettricista");
        // The ghost has moved onto the body at x 3, to within 1.
        Assert.Equal(3, X("Fantasma"), 1);
        Assert.True(Playing("Possessione"));
        foreach (var u in Object.FindObjectsOfType<Utente>())
        {
            bool possessed = u.gameObject.name == "Elettricista";
            Assert.Equal(possessed, u.canMove);
            // Every body except the possessed one has become a trigger, so it no longer blocks the
            // others.
            Assert.Equal(!possessed, u.GetComponent<Collider2D>().isTrigger);
        }
    }

    [Fact]
    public void Bodies_on_the_other_floor_out_of_sight_or_clicked_in_pause_are_refused()
    {
        // Three refusals in turn: the guard stands on the first floor, the director at x -4 lies
        // beyond a sight radius of 2, and the electrician is clicked while paused. So the ghost
        // never leaves x 0.
        Possess("Guardia");
        Object.FindObjectOfType<GhostSwitcher>().raggio_visivo = 2;
        Possess("Direttore");
        Object.FindObjectOfType<GhostSwitcher>().raggio_visivo = 10;
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Possess("Elettricista");
        Assert.Equal(0, X("Fantasma"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Utente>(), u => u.canMove);
    }

    [Fact]
    public void The_possessed_body_walks_with_the_axis_and_its_footsteps_play()
    {
        var anim = Find("Direttore").GetComponentInChildren<Animator>();
        Possess("Direttore");
        Engine.axis = 1;
        Wait(1);
        Assert.True(X("Direttore") > -2.2f && anim.GetBool("isWalking") && Playing("Passi"));
        // Walking right sets the animator child's x scale to -1, and walking left sets it back to
        // 1.
        Assert.Equal(-1, anim.transform.localScale.x);
        Engine.axis = -1;
        Wait(0.5f);
        Assert.Equal(1, anim.transform.localScale.x);
        Engine.axis = 0;
        Wait(0.5f);
        Assert.False(anim.GetBool("isWalking") || Playing("Passi"));
        Assert.InRange(Get<Image>("TimeBar").fillAmount, 0.98f, 0.995f);
    }

    [Fact]
    public void Past_maxTime_the_game_is_lost()
    {
        Possess("Elettricista");
        Wait(178);
        Assert.False(gm.dead);
        Wait(2);
        Assert.True(gm.dead && gm.pause && gm.gameOver.activeSelf);
    }

    [Fact]
    public void The_demon_patrols_and_teleports_along_its_points_but_not_while_paused()
    {
        Wait(1);
        Assert.True(X("Demone") < -8.5f);
        Wait(15.2f);
        Assert.InRange(X("Demone"), -5.5f, -5);
        float x = X("Demone");
        Engine.Press(KeyCode.Escape);
        // Nine paused seconds, longer than the demon's time of 8, and still its x has not changed
        // at all.
        Wait(9);
        Assert.Equal(x, X("Demone"));
    }

    [Fact]
    public void First_step_brings_the_demon_onto_the_ghost_once()
    {
        Wait(8.5f);
        gm.firstStepMethod();
        Wait(8);
        Assert.Equal(0, Y("Demone"));
        Assert.True(gm.dead && gm.gameOver.activeSelf);
        gm.firstStepMethod();
        Assert.Equal(8, Object.FindObjectOfType<AIManager>().time);
    }

    [Fact]
    public void Second_step_teleports_the_demon_along_the_ground_floor_with_random_waits()
    {
        Wait(8.5f);
        gm.secondStepMethod();
        Engine.Frame();
        // After the second step, the demon's wait is drawn anew somewhere between 4 and 8 seconds.
        Assert.InRange(Object.FindObjectOfType<AIManager>().time, 4, 8);
        Wait(8);
        Assert.True(Y("Demone") == 0 && X("Demone") < -5);
        Wait(8);
        Assert.True(Y("Demone") == 0 && X("Demone") > 4);
    }

    [Fact]
    public void Escape_pauses_and_Escape_or_continueScene_resumes()
    {
        Possess("Elettricista");
        Engine.axis = -1;
        // Escape is queued before a frame so that GetKeyDown reports it in exactly that frame. The
        // axis stays at -1 throughout.
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Wait(0.5f);
        Assert.True(gm.pause && gm.pauseMenu.activeSelf);
        float body = X("Elettricista"), demon = X("Demone");
        Wait(1);
        Assert.True(body == X("Elettricista") && demon == X("Demone"));
        Engine.Press(KeyCode.Escape);
        Wait(0.5f);
        Assert.False(gm.pause || gm.pauseMenu.activeSelf);
        Assert.True(X("Elettricista") < body);
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        gm.continueScene();
        Assert.False(gm.pause || gm.pauseMenu.activeSelf);
    }

    [Fact]
    public void Restart_gives_a_fresh_level_and_quit_ends_the_program()
    {
        Possess("Elettricista");
        gm.loadScene();
        Wait(0.1f);
        Assert.True(X("Fantasma") == 0 && !Get<Utente>("Elettricista").canMove);
        float start = Time.time;
        // Once the call has set Engine.quit, Run's loop stops before "wait 5" is read, so less
        // than a second passes.
        Game.Run(new StringReader("key Space\ncall closeApplication\nwait 5\n"));
        Assert.True(Engine.quit && Time.time - start < 1);
    }

    [Fact]
    public void Tips_show_each_text_for_the_given_time_and_an_unknown_id_logs()
    {
        Wait(5.1f);
        var texts = new HashSet<string>();
        for (int id = 1; id <= 6; id++)
        {
            gm.loadTips(id, 1);
            // Ids 1 to 6 must each give a different text, so the set ends with six entries.
            texts.Add(gm.tipsText.GetComponent<Text>().text);
        }
        Assert.Equal(6, texts.Count);
        Wait(0.9f);
        // The panel is still shown at 0.9 s and gone by 1.1 s, matching the one second passed in.
        Assert.True(gm.tips.activeSelf);
        Wait(0.2f);
        Assert.False(gm.tips.activeSelf);
        var log = new StringWriter();
        var stdout = Console.Out;
        // Debug.Log writes to the console, so swapping Console.Out captures the message for id 7.
        Console.SetOut(log);
        gm.loadTips(7, 1);
        Console.SetOut(stdout);
        Assert.Contains("No tip", log.ToString());
    }

    [Fact]
    public void The_elevator_takes_a_body_up_and_back_down()
    {
        var below = Get<Animator>("AscensoreSotto");
        var above = Get<Animator>("AscensoreSopra");
        var sprite = Get<SpriteRenderer>("AscensoreSottoSprite");
        Possess("Elettricista");
        Engine.axis = 1;
        // Walks right until the lower landing's animator reports the doors closed.
        Assert.True(Until(() => below.GetBool("isClosed")));
        Object.FindObjectOfType<Ascensore>().Use(Find("Direttore"));
        Assert.True(above.GetBool("isClosed") && Playing("AscensoreChiudi") && !Playing("AscensoreApri"));
        Assert.Equal("PostDefault", sprite.sortingLayerName);
        Wait(3.1f);
        // Only the electrician rode up; the director, passed to Use from the ground floor, is
        // still at y 0.
        Assert.True(Y("Elettricista") == 5 && Y("Direttore") == 0);
        Assert.True(Playing("AscensoreApri") && !above.GetBool("isClosed"));
        Wait(3);
        Assert.Equal("PreDefault", sprite.sortingLayerName);
        Assert.True(Until(() => above.GetBool("isClosed"), 2));
        Wait(3.1f);
        Assert.Equal(0, Y("Elettricista"));
    }

    [Fact]
    public void The_electrician_repairs_the_fault_standing_still()
    {
        var anim = Find("Elettricista").GetComponentInChildren<Animator>();
        Possess("Elettricista");
        Engine.axis = 1;
        Assert.True(Until(() => anim.GetBool("isRiparating")));
        Wait(0.5f);
        float x = X("Elettricista");
        Wait(4);
        // 4.5 s into the repair the body has not moved and the fault still stands. By 5.5 s the
        // fault is gone and the body walks on.
        Assert.True(x == X("Elettricista") && Find("Quadro") != null);
        Wait(1);
        Assert.True(Find("Quadro") == null && !anim.GetBool("isRiparating") && X("Elettricista") > x);
        // Retagging the door shows that the repair goes by tag: the electrician now removes the
        // door too.
        Find("Porta").tag = "Riparabile";
        Engine.axis = -1;
        Assert.True(Until(() => Find("Porta") == null));
    }

    [Fact]
    public void Only_the_director_opens_his_door()
    {
        Possess("Elettricista");
        Engine.axis = -1;
        Wait(7);
        // The solid door at x -9 spans -9.5 to -8.5, and the body's box is 1 wide, so the
        // electrician halts at about x -8.
        Assert.True(Find("Porta") != null && X("Elettricista") > -8.1f);
        Engine.axis = 0;
        Possess("Direttore");
        Engine.axis = -1;
        // The director stops at the door, and the door disappears about three seconds later.
        Assert.True(Until(() => !Get<Utente>("Direttore").canMove));
        Wait(2.9f);
        Assert.NotNull(Find("Porta"));
        Wait(0.2f);
        Assert.Null(Find("Porta"));
        Wait(1);
        Assert.True(X("Direttore") < -9);
    }

    [Fact]
    public void The_guard_breaks_the_locked_gate()
    {
        RideUp();
        Possess("Guardia");
        Engine.axis = -1;
        Assert.True(Until(() => Find("Cancello") == null, 5));
    }

    [Fact]
    public void Clicking_Claire_wins_only_with_the_ghost_close_by()
    {
        // With the ghost still at x 0, twelve units from Claire, the click changes nothing.
        Engine.Click(Find("Claire"));
        Engine.Frame();
        Assert.False(gm.won);
        Possess("Direttore");
        Engine.axis = -1;
        Wait(8);
        Engine.Click(Find("Claire"));
        Engine.Frame();
        Assert.True(gm.won && gm.pause && gm.youWon.activeSelf);
    }

    [Fact]
    public void Room_music_follows_the_ghost()
    {
        Assert.True(Playing("MusicaTerra") && !Playing("MusicaPrimo"));
        RideUp();
        Assert.True(!Playing("MusicaTerra") && Playing("MusicaPrimo"));
    }

    [Fact]
    public void Blackbox_rooms_follow_the_ghost_and_the_demon()
    {
        // The demon starts in room 1, the first floor.
        Assert.Equal(1, gm.actualEnemyRoom);
        RideUp();
        Assert.Equal(1, gm.actualPlayerRoom);
        gm.firstStepMethod();
        Wait(9);
        Assert.Equal(0, gm.actualEnemyRoom);
    }
}
