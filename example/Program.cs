// The start: plays Unity's part for PaoPaoTingTing on the stand-in engine. It builds the scene
// "SampleScene", runs the frames and turns the commands typed on standard input into touches.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using QFramework.Example;
using cn.bmob.api;
using PathologicalGames;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Everything here is static: Main registers BuildScene with Host, loads the scene, then feeds each
/// input line to Command. Command answers with Screen's text, an error line or nothing, and keeps
/// driving Host between commands.
/// </summary>
public static class Program
{
    /// <summary>The scene's ad network (UserCofig's curADType in the inspector); null keeps the code's default.</summary>
    public static AdsTest.ADTYPE? AdType;

    /// <summary>The objects the game's code expects in its scene.</summary>
    public static void BuildScene()
    {
        var ui = new GameObject("MainUIManager");
        ui.AddComponent<BmobUnity>();
        ui.AddComponent<GMOrder>();
        var main = ui.AddComponent<MainUIManager>();
        main._curMission = 0;
        main.loadingObj = new GameObject("Loading");
        main.loadingObj.SetActive(false);
        main.mainCarCamera = new GameObject("MainCarCamera");
        main.mainCarCamera.AddComponent<Camera>();
        main.gameGround_Grass = new GameObject("gameGround_Grass");
        main.gameGround_Sea = new GameObject("gameGround_Sea");
        main.gameGround_Autumn = new GameObject("gameGround_Autumn");
        main.gameGround_Winter = new GameObject("gameGround_Winter");
        main.SpringMat = new Material((Shader)null) { name = "Spring" };
        main.SummerMat = new Material((Shader)null) { name = "Summer" };
        main.AutumnMat = new Material((Shader)null) { name = "Autumn" };
        main.WinterMat = new Material((Shader)null) { name = "Winter" };

        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        // GetFields() returns only public fields, so each public AudioClip field of SoundManager
        // is loaded from "Sound/Scene/" plus its own field name; Resources.Load gives null when no
        // clip has that path.
        foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(sound, Resources.Load<AudioClip>("Sound/Scene/" + field.Name));
        }
        sound.button = Resources.Load<AudioClip>("Sound/Scene/button");
        // The danqi fields end in "Clip", which their resource names lack, so the loop above found
        // nothing for them; they are loaded here by their file names.
        sound.danqiStartClip = Resources.Load<AudioClip>("Sound/Scene/danqiStart");
        sound.danqiEndClip = Resources.Load<AudioClip>("Sound/Scene/danqiEnd");
        sound.danqiClip = Resources.Load<AudioClip>("Sound/Scene/danqi");

        new GameObject("AdsTest").AddComponent<AdsTest>();
        var config = new GameObject("UserCofig").AddComponent<UserCofig>();
        // When no argument was given, curADType keeps whatever value UserCofig starts with.
        if (AdType != null) config.curADType = AdType.Value;
        new GameObject("AnalyticsInit").AddComponent<AnalyticsInit>();
        // Scene objects get their fields before they wake, as Unity loads them.
        var ai = new GameObject("AI");
        // Unity runs Awake only once a GameObject is active, so the object stays inactive until
        // SpawnPool's poolName is set.
        ai.SetActive(false);
        ai.AddComponent<SpawnPool>().poolName = "AI";
        ai.AddComponent<AIPool>();
        ai.SetActive(true);
    }

    /// <summary>
    /// What a new start of the app clears: the game's static state. PlayerPrefs and the cloud stay.
    /// </summary>
    public static void ClearGameState()
    {
        // The field is looked up on the closed base type, for example DataInst<UserInfo>, because
        // each closed generic type keeps its own copy of the static _inst.
        foreach (var type in typeof(UserInfo).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(DataInst<>)))
        {
            type.BaseType.GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        // Singletons kept in statics by the scripts themselves (SoundManager, CarEngineSound, ...).
        foreach (var type in typeof(UserInfo).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsGenericType))
        {
            // DeclaredOnly with a field type equal to the class itself picks the private static
            // fields where a script keeps its own instance; generic types are skipped because
            // statics of an open generic type cannot be set.
            foreach (var self in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(f => f.FieldType == type))
            {
                self.SetValue(null, null);
            }
        }
        // _mCar is not of type MainUIManager, so the loop above does not reach it.
        typeof(MainUIManager).GetField("_mCar", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // W_CarShopData is looked up by name in W_CarShop's assembly, and its three public statics
        // are set back to false, false and 0.
        var shopData = typeof(W_CarShop).Assembly.GetType("QFramework.Example.W_CarShopData");
        shopData.GetField("isLottery").SetValue(null, false);
        shopData.GetField("isLotteryInit").SetValue(null, false);
        shopData.GetField("lotteryCount").SetValue(null, 0);
        // These static lists are emptied in place rather than replaced.
        UserInfo.carsNames.Clear();
        UserInfo.trainsNames.Clear();
        // The holder objects stay, so each keeps its ADS slot; only the loaded video is dropped.
        foreach (var holder in typeof(csj.ChuanShanjiaData).GetFields().Where(f => f.FieldType == typeof(csj.ChuanShanjiaData.RewardAdHolder)))
        {
            ((csj.ChuanShanjiaData.RewardAdHolder)holder.GetValue(null)).csjAD = null;
        }
    }

    /// <summary>
    /// A panel or root object name, then children; "(Clone)" may be left off, and a number names
    /// the child at that index (the shop's car items all share one name).
    /// </summary>
    public static GameObject Find(string path)
    {
        // Example: "W_Study/mask" first matches a panel or root named W_Study or W_Study(Clone),
        // then that object's first child named mask or mask(Clone).
        var names = path.Split('/');
        Func<Transform, string, bool> named = (t, n) => t.name == n || t.name == n + "(Clone)";
        // Panels are searched before root objects, so a panel hides a root object with the same
        // name; destroyed or null transforms are skipped.
        Transform cur = UIMgr.Panels.Select(p => p.transform).Concat(Host.Roots().Select(g => g.transform))
            .FirstOrDefault(t => t != null && named(t, names[0]));
        for (int i = 1; i < names.Length && cur != null; i++)
        {
            Transform next = null;
            for (int c = 0; c < cur.childCount && next == null; c++)
            {
                if (named(cur.GetChild(c), names[i])) next = cur.GetChild(c);
            }
            // A child's name wins over an index, so "3" means the child at index 3 only when no
            // child is named "3".
            if (next == null && int.TryParse(names[i], out int index) && index < cur.childCount) next = cur.GetChild(index);
            cur = next;
        }
        return cur != null ? cur.gameObject : null;
    }

    public static string Screen()
    {
        // Inactive panels are left out, and a panel's texts are joined on one line with their
        // newlines flattened and empty texts dropped.
        var lines = UIMgr.Panels.Where(p => p != null && p.gameObject.activeInHierarchy).Select(p =>
            p.name + ": " + string.Join(" | ", p.GetComponentsInChildren<Text>().Select(t => t.text.Replace("\n", " ")).Where(t => t != "")));
        var user = DataInst<UserInfo>.Inst;
        // The ?. leaves the mission empty when there is no MainUIManager.
        string state = $"coins: {user.myCoin("")}  mission: {GameInst<MainUIManager>.Inst?.curMission}  state: {user.curGameState}";
        var car = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst;
        if (car != null) state += $"  car z: {car.transform.position.z:f1} y: {car.transform.position.y:f1}";
        var dashboard = UnityEngine.Object.FindObjectOfType<YeJinYiBiaoSpeed>();
        if (dashboard != null) state += "  speed: " + dashboard.GetComponent<Text>().text;
        return string.Join("\n", lines.Append(state)) + "\n";
    }

    /// <summary>Runs one command; the answer is what the player sees or an error line.</summary>
    public static string Command(string line)
    {
        // A count of 3 keeps everything after the path in one part, so "type Panel/Input hello
        // world" types "hello world".
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        // Every command with an argument runs Find on it; for wait or tilt the number is not a
        // path, so target is simply null.
        GameObject target = parts.Length > 1 ? Find(parts[1]) : null;
        switch (parts[0])
        {
            case "show":
                return Screen();
            case "wait":
            case "tilt":
                // The invariant culture makes "0.5" parse the same under any system locale.
                if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return $"{parts[0]}: a number is needed\n";
                if (parts[0] == "wait") Host.Run(value);
                else Host.Tilt(value);
                return "";
            case "relaunch":
                // As at start-up, the scene is loaded and half a second of frames run, this time
                // after the game's statics are cleared.
                ClearGameState();
                UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
                Host.Run(0.5f);
                return "";
            case "tap":
            case "press":
            case "release":
            case "type":
                if (target == null || !target.activeInHierarchy) return $"{parts.ElementAtOrDefault(1) ?? parts[0]}: not found or inactive\n";
                break;
            default:
                return $"unknown command: {parts[0]}\n";
        }
        if (parts[0] == "press") Host.Press(target);
        else if (parts[0] == "release") Host.Release(target);
        else if (parts[0] == "type")
        {
            var field = target.GetComponent<InputField>();
            if (field == null) return $"{parts[1]}: cannot be typed in\n";
            Host.Type(field, parts.Length > 2 ? parts[2] : "");
        }
        else
        {
            Vector3? at = null;
            if (parts.Length > 2)
            {
                // The third part may start with "at ", e.g. "tap W_Study/mask at Shop/Items/2"
                // touches the mask at that item's position.
                var atObj = Find(parts[2].Replace("at ", "").Trim());
                if (atObj == null) return $"{parts[2]}: not found\n";
                at = atObj.transform.position;
            }
            var button = target.GetComponent<Button>();
            // On a phone the tutorial's full-screen mask takes every touch: a tap elsewhere is the finger on the mask there.
            var mask = Find("W_Study/mask");
            if (mask != null && mask.activeInHierarchy)
            {
                // An explicit "at" point is kept; otherwise the touch on the mask lands where the
                // target is.
                at ??= target.transform.position;
                button = mask.GetComponent<Button>();
            }
            if (button == null || !Host.Tap(button, at)) return $"{parts[1]}: cannot be tapped\n";
        }
        // One frame runs after each touch so its handlers' effects are visible to the next
        // command.
        Host.Frame();
        return "";
    }

    /// <summary>Takes one optional argument: the name of the scene's ad network, in any case.</summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0)
        {
            var names = Enum.GetNames<AdsTest.ADTYPE>();
            // The match ignores case, and Enum.Parse then gets the exact declared name.
            var name = names.FirstOrDefault(n => n.Equals(args[0], StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                Console.Error.WriteLine($"unknown ad network {args[0]}; one of: {string.Join(", ", names)}");
                // Exit code 2 marks a bad argument; a normal run ends with 0.
                return 2;
            }
            AdType = Enum.Parse<AdsTest.ADTYPE>(name);
        }
        // The builder must be registered before LoadScene, which builds the scene by that name.
        Host.RegisterScene("SampleScene", BuildScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        Host.Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
        // After input ends, one more second of frames runs before the final screen is printed.
        Host.Run(1f);
        Console.Write(Screen());
        return 0;
    }
}
