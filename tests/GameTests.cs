/*
 * Checks the level rules through Scene's words, asserting what the scripts change: positions, fill
 * amounts, shown objects, Animator flags, IK weights, timeScale and PlayerPrefs. Time spans are
 * written as seconds words, so each assertion can be traced in 1/60 s frames. The first frame
 * comes from the Scene constructor, each event adds one more, and a SECONDS word adds
 * round(SECONDS × 60) frames.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a level through the start's Scene and plays events, as the game joins the
/// scripts. The scripts keep state in static fields, so the tests run one at a time, each as a new
/// play session: the stand-in cleared and the scripts' static fields at their initial values.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        PlayerLoop.Clear();
        foreach (var type in typeof(levelScript).Assembly.GetTypes())
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                // Value types go back to their default and references to null, as a fresh load
                // would leave them before initializers run.
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            // Rerunning the static initializer puts back any field that an initializer gives a
            // starting value.
            type.TypeInitializer?.Invoke(null, null);
        }
    }

    static Scene Play(int levelNo, params string[] words)
    {
        // LevelNo must be set before the Scene constructor, because that constructor loads the
        // level from PlayerPrefs.
        PlayerPrefs.SetInt("LevelNo", levelNo);
        var scene = new Scene();
        // Each word must be accepted as an event or a span; otherwise the assertion names the
        // word.
        foreach (var word in words) Assert.True(scene.Play(word), word);
        return scene;
    }

    /// <summary>
    /// Uses activeInHierarchy, so a child of a hidden parent counts as hidden.
    /// </summary>
    static bool Shown(GameObject thing) => thing.activeInHierarchy;
    /// <summary>
    /// The point the paramedic walks to, compared against the position of the expected target.
    /// </summary>
    static Vector3 Heading(Scene scene) => scene.paramedic.GetComponent<NavMeshAgent>().destination;
    static Animator Animator(Scene scene) => scene.paramedic.GetComponent<Animator>();

    /// <summary>
    /// Each row gives a level, the spawn point index it should start at, and the children it shows.
    /// For example, level 4 starts at spawn point 2 and shows audience members 5, 6 and 7.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "Instruction set [0], Destinations [0], Injured [0], Audience [0 1]")]
    [InlineData(2, 1, "Instruction set [1], Destinations [1], Injured [1], Audience [2 3]")]
    [InlineData(3, 0, "Instruction set [2], Destinations [2], Injured [2], Audience [4]")]
    [InlineData(4, 2, "Instruction set [3], Destinations [4], Injured [3], Audience [5 6 7]")]
    [InlineData(5, 3, "Instruction set [4], Destinations [6], Injured [5], Audience [8 9 10 11]")]
    [InlineData(6, 4, "Instruction set [5], Destinations [9], Injured [7], Audience [12 13 14]")]
    public void LevelStartsAtItsSpawnPointWithItsOwnChildren(int levelNo, int spawn, string children)
    {
        var scene = Play(levelNo);
        Assert.Equal(scene.level.positionChanger.transform.GetChild(spawn).position, scene.level.transform.position);
        Assert.Equal(children, scene.Children());
    }

    [Fact]
    public void TimeBarDrainsEachFrameAndFailsTheLevelWhenEmpty()
    {
        var scene = Play(3, "1");
        // One constructor frame plus 60 frames for the word 1 gives 61 frames at .00015 each, so
        // the bar reads 0.99085.
        Assert.Equal(1 - 61 * .00015f, scene.level.timeBar.fillAmount, 4);
        Assert.False(Shown(scene.level.levelfailImage));
        // The word 111 adds 6660 frames, for 6721 in total. That is past the roughly 6667 frames
        // that .00015 per frame takes to empty the bar.
        scene.Play("111");
        Assert.Equal(0, scene.level.timeBar.fillAmount);
        Assert.True(Shown(scene.level.levelfailImage));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TenCollisionsEmptyTheHealthAndTheAudiencePausesHalfASecondLater()
    {
        // Nine wall hits leave .1 health, so each hit costs .1 and the tenth empties the bar.
        var scene = Play(1, Enumerable.Repeat("hit:wall", 9).ToArray());
        Assert.Equal(.1f, scene.level.healthImage.fillAmount, 4);
        Assert.False(Shown(scene.level.levelfailImage));
        scene.Play("hit:wall");
        Assert.True(Shown(scene.level.levelfailImage));
        Assert.Equal(0, Time.timeScale);

        PlayerLoop.Clear();
        // One audience hit costs .1 health. The word 0.4 adds 24 frames, and the failure has not
        // shown yet.
        scene = Play(1, "hit:audience", "0.4");
        Assert.Equal(.9f, scene.level.healthImage.fillAmount, 4);
        Assert.False(Shown(scene.level.levelfailImage));
        Assert.Equal(1, Time.timeScale);
        // Twelve more frames reach 0.6 s, and by then the level has failed and paused.
        scene.Play("0.2");
        Assert.True(Shown(scene.level.levelfailImage));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PoliceLightsFlashInTurnUntilSwitchedOff()
    {
        var scene = Play(1, "lights");
        var lights = scene.level.GetComponent<PoliceLights>().lights;
        // The lights word and its frame turn light 0 on and the other off.
        Assert.Equal(new[] { true, false }, lights.Select(Shown));
        // Eighteen more frames make 19/60 s in total. The switch happened once, after 12 frames,
        // so light 1 is on.
        scene.Play("0.3");
        Assert.Equal(new[] { false, true }, lights.Select(Shown));
        // Switching off hides both lights, whichever one was current.
        scene.Play("lights");
        Assert.DoesNotContain(true, lights.Select(Shown));
    }

    [Fact]
    public void ZonesShowTheImageAndSetTheFlags()
    {
        // Ring is made on demand by Find, and entering it shows the image.
        var scene = Play(1, "zone:Ring");
        Assert.True(Shown(scene.level.img.gameObject));
        Assert.True(imageScript.flage);
        Assert.False(levelScript.flagz);
        scene.Play("leave");
        Assert.False(imageScript.flage);
        Assert.True(levelScript.flagz);
        // Ring1 is a second zone object, and entering it shows injured person 6.
        scene.Play("zone:Ring1");
        Assert.True(Shown(scene.level.ingured.transform.GetChild(6).gameObject));
    }

    [Fact]
    public void Level1ParamedicTreatsThePatientAndCompletesTheLevelAtTheCube()
    {
        // Completing level 1 from an unlock count of 1 should raise the count to 2.
        PlayerPrefs.SetInt("UnlockLevels", 1);
        var scene = Play(1, "zone:Ring", "tap");
        var paramedic = scene.paramedic;
        Assert.Equal(paramedic.Target[0].transform.position, Heading(scene));
        Assert.True(paramedic.ambulance.GetComponent<Rigidbody>().isKinematic);

        // The first shown patient's trigger starts the treatment. The box is hidden, the hands
        // leave IK, and the agent stops.
        scene.Play("reach:person");
        Assert.True(Animator(scene).GetBool("trigger"));
        Assert.False(paramedic.GetComponent<ikController1>().ikActive);
        Assert.Equal(0, Animator(scene).GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.False(Shown(paramedic.box));
        Assert.False(paramedic.GetComponent<NavMeshAgent>().enabled);

        // 294 frames after the event, the treatment is still running.
        scene.Play("4.9");
        Assert.False(Shown(paramedic.box));
        // Twelve more frames pass 5 s. The hands return to the box and the paramedic heads for the
        // cube.
        scene.Play("0.2");
        Assert.True(paramedic.GetComponent<ikController1>().ikActive);
        Assert.Equal(1, Animator(scene).GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.True(Shown(paramedic.box));
        Assert.Equal(paramedic.cube.transform.position, Heading(scene));

        // The cube collider is enabled by now, so the trigger reaches the paramedic and completes
        // the level.
        scene.Play("reach:Cube");
        Assert.True(Shown(paramedic.image.gameObject));
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockLevels"));
    }

    [Fact]
    public void Level2ParamedicHidesThePatientAndHeadsBackHalfASecondLater()
    {
        // On level 2 the patient is hidden at once and the triggr flag is set instead of trigger.
        var scene = Play(2, "zone:Ring", "tap", "reach:person");
        var paramedic = scene.paramedic;
        Assert.True(Animator(scene).GetBool("triggr"));
        Assert.False(Shown(paramedic.Target[1]));
        // For 0.4 s the paramedic still heads for the hidden patient; by 0.6 s it heads for the
        // cube.
        scene.Play("0.4");
        Assert.Equal(paramedic.Target[1].transform.position, Heading(scene));
        scene.Play("0.2");
        Assert.Equal(paramedic.cube.transform.position, Heading(scene));

        scene.Play("reach:Cube");
        Assert.True(Shown(paramedic.image.gameObject));
        Assert.True(Shown(paramedic.image.GetComponent<lvlcmplt>().rate));
    }

    [Theory]
    [InlineData(3, 0)]
    [InlineData(6, 6)]
    public void Levels3And6SendTheParamedicToTheEndPointAfterTheCube(int levelNo, int shownTarget)
    {
        // The rows pair each level with the target2 index that should be shown after the first
        // trip.
        var scene = Play(levelNo, "zone:Ring", "tap", "reach:person", "0.5", "reach:Cube");
        var paramedic = scene.paramedic;
        Assert.False(Shown(paramedic.gameObject));
        Assert.False(Shown(paramedic.camera));
        Assert.False(Shown(paramedic.cube));
        Assert.False(paramedic.ambulance.GetComponent<Rigidbody>().isKinematic);
        Assert.True(levelScript.flagz);
        Assert.True(Shown(paramedic.target2[shownTarget]));

        // Lowercase ring is a different zone object from Ring, since Find matches names exactly.
        scene.Play("zone:ring");
        scene.Play("tap");
        Assert.Equal((levelNo == 3 ? paramedic.level3 : paramedic.level6).transform.position, Heading(scene));
        Assert.Equal(0, levelScript.command);
        // The end panel appears between 3.9 and 4.1 s after the tap, and it pauses the game.
        scene.Play("3.9");
        Assert.False(Shown(paramedic.levlImage.gameObject));
        scene.Play("0.2");
        Assert.True(Shown(paramedic.levlImage.gameObject));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Level4SendsTheParamedicToASecondPatient()
    {
        // After the first patient on level 4, a second patient and a second target are shown, and
        // no completion panel appears yet.
        var scene = Play(4, "zone:Ring", "tap", "reach:person", "5", "reach:Cube");
        var paramedic = scene.paramedic;
        Assert.True(Shown(paramedic.target2[1]));
        Assert.True(Shown(paramedic.Target[2]));
        Assert.False(Shown(paramedic.image.gameObject));

        scene.Play("zone:ring");
        scene.Play("tap");
        Assert.Equal(paramedic.Target[2].transform.position, Heading(scene));
        scene.Play("reach:person");
        scene.Play("5");
        scene.Play("reach:Cube");
        Assert.True(Shown(paramedic.image.gameObject));
    }

    [Fact]
    public void Level5EndsAtItsEndPointOrTakesTheRing1Branch()
    {
        var scene = Play(5, "zone:Ring", "tap", "reach:person", "5", "reach:Cube");
        var paramedic = scene.paramedic;
        Assert.True(paramedic.target2[3] == null);
        Assert.True(Shown(paramedic.target2[2]));
        scene.Play("zone:ring1");
        scene.Play("tap");
        Assert.Equal(paramedic.level5.transform.position, Heading(scene));
        // Reaching the level 5 end point shows the panel between 1.9 and 2.1 s later.
        scene.Play("1.9");
        Assert.False(Shown(paramedic.image.gameObject));
        scene.Play("0.2");
        Assert.True(Shown(paramedic.image.gameObject));

        // A second run enters Ring1 before reaching the cube, and this sets command to 3 and
        // switches the shown target2.
        scene = Play(5, "zone:Ring", "tap", "reach:person", "5", "zone:Ring1");
        Assert.Equal(3, levelScript.command);
        scene.Play("reach:Cube");
        Assert.True(Shown(scene.paramedic.target2[4]));
        Assert.False(Shown(scene.paramedic.target2[2]));
    }

    [Fact]
    public void SpecialPersonHidesTargetLevelMinus2AndHeadsBack()
    {
        // No object is named specialPerson, so Find makes one with that tag, and its trigger hides
        // patient 1.
        var scene = Play(3, "zone:Ring", "tap", "reach:specialPerson");
        var paramedic = scene.paramedic;
        Assert.False(Shown(paramedic.Target[1]));
        Assert.True(Shown(paramedic.Target[2]));
        scene.Play("0.4");
        Assert.Equal(paramedic.Target[2].transform.position, Heading(scene));
        scene.Play("0.2");
        Assert.Equal(paramedic.cube.transform.position, Heading(scene));
    }

    /// <summary>
    /// The columns are: level, Levelswaping, UnlockLevels before, whether the rate prompt shows,
    /// and UnlockLevels after. For example, level 2 raises 2 to 3, while level 3 leaves 5 as it is.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 2, true, 3)]
    [InlineData(5, 0, 5, true, 6)]
    [InlineData(4, 1, 8, true, 9)]
    [InlineData(5, 1, 9, false, 10)]
    [InlineData(3, 0, 5, false, 5)]
    [InlineData(6, 1, 10, false, 10)]
    public void LevelCompleteRatesAndUnlocks(int levelNo, int swapping, int unlocked, bool rate, int unlockedAfter)
    {
        PlayerPrefs.SetInt("Levelswaping", swapping);
        PlayerPrefs.SetInt("UnlockLevels", unlocked);
        var scene = Play(levelNo);
        var panel = scene.paramedic.image.gameObject;
        // Showing the panel directly wakes lvlcmplt, and the word 0.1 then runs its Start and
        // Update over 6 frames.
        panel.SetActive(true);
        scene.Play("0.1");
        Assert.Equal(rate, Shown(panel.GetComponent<lvlcmplt>().rate));
        Assert.Equal(unlockedAfter, PlayerPrefs.GetInt("UnlockLevels"));
    }
}
