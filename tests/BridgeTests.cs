/*
 * Drives the static Bridge API as the front end would: each method takes string arguments and
 * returns a JsonResult with Success, Message and Data. The constructor points the data folder at a
 * new temporary directory and the device list at box1 and box2, then calls Start; Dispose closes
 * the Bridge and deletes the folder. The helpers Ok and Json unwrap Data either as a typed object
 * or as the serialized Data property, and Fails asserts a rejection. Several tests call Start
 * again mid-test to show that applied or saved state survives a reload while unapplied edits do
 * not.
 */
using System.Text.Json;
using Xunit;
using Zalmenia.CoreBoxV4.USBDev.Lib;
using Zalmenia.Framework.Core.Lib.Option;

namespace Tests
{
    using Bridge.Lib;

    /// <summary>
    /// Each test starts on a fresh data folder with two boxes; SystemOper is static, so the tests of
    /// this one class run one at a time.
    /// </summary>
    public class BridgeTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the folder exists by the time
        /// ZALMENIA_DATA is pointed at it.
        /// </summary>
        private readonly string data = Directory.CreateTempSubdirectory().FullName;

        public BridgeTests()
        {
            Environment.SetEnvironmentVariable("ZALMENIA_DATA", data);
            // UsbDevice.Find reads this variable each time it runs, splitting on commas and
            // trimming, so the boxes come in the order box1, box2, which the index-based checks
            // below rely on.
            Environment.SetEnvironmentVariable("ZALMENIA_DEVICES", "box1,box2");
            Ok<object>(Bridge.Start());
        }

        public void Dispose()
        {
            Bridge.Close();
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Success is asserted first with Message as the failure text, so a failed call reports the
        /// Bridge's own message instead of an InvalidCastException; T must be Data's runtime type
        /// or one it converts to by a reference or unboxing cast.
        /// </summary>
        private static T Ok<T>(JsonResult result)
        {
            Assert.True(result.Success, result.Message);
            return (T)result.Data;
        }

        /// <summary>
        /// The result's ToString output is parsed as JSON and its Data property returned, so checks
        /// go by serialized property names such as Id, Profiles and Profile.
        /// </summary>
        private static JsonElement Json(JsonResult result)
        {
            Assert.True(result.Success, result.Message);
            return JsonDocument.Parse(result.ToString()).RootElement.GetProperty("Data");
        }

        /// <summary>
        /// A rejection must also carry a non-empty Message, so every failing call is checked to
        /// explain itself.
        /// </summary>
        private static void Fails(JsonResult result)
        {
            Assert.False(result.Success);
            Assert.False(string.IsNullOrEmpty(result.Message));
        }

        /// <summary>
        /// Returns each fan's current effect speed in fan order; the profile has six fans, as the
        /// six-element check in SelectedFans shows.
        /// </summary>
        private static int[] Speeds(JsonResult result)
        {
            return Ok<T_CoreBoxV4_Profile>(result).Fans.Select(x => x.EffectInfo.EffectDetail.Speed).ToArray();
        }

        [Fact]
        public void StartAndDeviceChoice()
        {
            Assert.Equal("box2", Json(Bridge.GetConnectionDevice())[1].GetProperty("Id").GetString());
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            // Work was added on box1 only, so box2 still lists just Default: profiles are kept per
            // box.
            Assert.Equal("[\"Default\"]", Json(Bridge.DeviceChange("box2")).GetProperty("Profiles").GetRawText());
            Ok<object>(Bridge.StartChecked());
            Assert.Equal("box2", Json(Bridge.GetDevice()).GetProperty("Id").GetString());
            // An unknown box id fails, and after Close there is no current box, so GetDevice
            // fails.
            Fails(Bridge.DeviceChange("box9"));
            Ok<object>(Bridge.Close());
            Fails(Bridge.GetDevice());
        }

        [Fact]
        public void FactoryReset()
        {
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            Ok<T_CoreBoxV4_Profile>(Bridge.ProfileChange("Work"));
            // A factory reset is expected to return the Default profile even while Work is
            // current, and to drop every other profile.
            Assert.Equal("Default", Ok<T_CoreBoxV4_Profile>(Bridge.FactoryReset()).Name);
            Assert.Equal("[\"Default\"]", Json(Bridge.GetDevice()).GetProperty("Profiles").GetRawText());
        }

        [Fact]
        public void Profiles()
        {
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            Ok<string[]>(Bridge.ProfileCopy("Work", "Play"));
            Ok<T_CoreBoxV4_Profile>(Bridge.ProfileChange("Play"));
            // ProfileUpdate renames the current profile: Play, copied from Work and then selected,
            // becomes Game, and the list keeps the order Default, Work, Game.
            Assert.Equal(new[] { "Default", "Work", "Game" }, Ok<string[]>(Bridge.ProfileUpdate("Game")));
            Ok<string[]>(Bridge.ProfileIconChange("Game", "game.png"));
            Assert.Equal("game.png", Ok<T_CoreBoxV4_Profile>(Bridge.GetDeviceData()).Icon);
            // ProfileDel takes a comma-separated list; removing Default and the current Game
            // leaves Work, which then becomes the current profile.
            Assert.Equal(new[] { "Work" }, Ok<string[]>(Bridge.ProfileDel("Default,Game")));
            Assert.Equal("Work", Json(Bridge.GetDevice()).GetProperty("Profile").GetString());
            Fails(Bridge.ProfileAdd(""));
            Fails(Bridge.ProfileAdd("Work"));
            Fails(Bridge.ProfileChange("Nothing"));
            // Deleting the only remaining profile fails, as do an empty name, a duplicate name and
            // an unknown name.
            Fails(Bridge.ProfileDel("Work"));
        }

        [Fact]
        public void ProfileImportExport()
        {
            var file = Path.Combine(data, "work.json");
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            Ok<string>(Bridge.ProfileExport("Work", file));
            // Import fails while a profile named Work still exists; once it is deleted, the same
            // file imports back and is placed after Default.
            Fails(Bridge.ProfileImport(file));
            Ok<string[]>(Bridge.ProfileDel("Work"));
            Assert.Equal(new[] { "Default", "Work" }, Ok<string[]>(Bridge.ProfileImport(file)));
        }

        [Fact]
        public void ApplyCancelReset()
        {
            // Arguments are value then fan number, and fan 0 means every fan, so speed 30 reaches
            // Fans[5] as well.
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectSpeedChange("30", "0"));
            Assert.Equal(0, Speeds(Bridge.Cancel())[0]);
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectSpeedChange("30", "0"));
            Ok<T_CoreBoxV4_Profile>(Bridge.Apply());
            Ok<object>(Bridge.Start());
            Assert.Equal(30, Speeds(Bridge.GetDeviceData())[5]);
            // Reset puts the edited copy back to defaults without applying it, so the next Cancel
            // restores the applied speed 30.
            Assert.Equal(0, Speeds(Bridge.Reset())[5]);
            Assert.Equal(30, Speeds(Bridge.Cancel())[5]);
        }

        [Fact]
        public void PerFanLighting()
        {
            // Fan numbers are 1-based, so fan 2 is Fans[1]; the name "circle" is matched without
            // regard to case and read back as CIRCLE.
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectChange("circle", "2"));
            var profile = Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectColorChange("0", "255", "0", "0", "2"));
            Assert.Equal("CIRCLE", profile.Fans[1].EffectInfo.CurrEffect.Name);
            Assert.Equal(255, profile.Fans[1].EffectInfo.EffectDetail.CurRGB.R);
            // The colour goes only to the detail of the current effect on fan 2; the detail
            // returned by GetEffectDetail(0) and the first fan's detail keep no RGB.
            Assert.Null(profile.Fans[1].EffectInfo.GetEffectDetail(0).CurRGB);
            Assert.Null(profile.Fans[0].EffectInfo.EffectDetail.CurRGB);
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectDirectionChange("CounterClockwise", "0"));
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectBrightnessChange("40", "1"));
            Assert.False(Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectEnable("0", "3")).Fans[2].EffectInfo.EffectEnable);
            // A non-numeric fan, an unknown effect name and a channel of 256, one past the byte
            // range, are each rejected.
            Fails(Bridge.CoreBoxV4_EffectSpeedChange("10", "two"));
            Fails(Bridge.CoreBoxV4_EffectChange("Star", "1"));
            Fails(Bridge.CoreBoxV4_EffectColorChange("0", "256", "0", "0", "1"));
        }

        [Fact]
        public void SelectedFans()
        {
            Ok<string>(Bridge.EffectSetKeyRange("1"));
            // With key range 1, changes go only to the selected fans; "1,3" selects Fans[0] and
            // Fans[2], so speed 100 lands on those two alone.
            Ok<int[]>(Bridge.EffectSetSelKeyList("1,3"));
            Assert.Equal(new[] { 100, 0, 100, 0, 0, 0 }, Speeds(Bridge.EffectSpeedChange("100")));
            var profile = Ok<T_CoreBoxV4_Profile>(Bridge.EffectColorBarChange("rainbow"));
            Assert.Equal(new[] { "rainbow", null, "rainbow" }, profile.Fans.Take(3).Select(x => x.EffectInfo.EffectDetail.ColorBar));
            // Fan 7 lies beyond the six fans and range 2 is not accepted; range 0 sends changes to
            // every fan again.
            Fails(Bridge.EffectSetSelKeyList("1,7"));
            Fails(Bridge.EffectSetKeyRange("2"));
            Ok<string>(Bridge.EffectSetKeyRange("0"));
            Assert.All(Speeds(Bridge.EffectSpeedChange("5")), x => Assert.Equal(5, x));
        }

        [Fact]
        public void LedSwitch()
        {
            Ok<T_CoreBoxV4_Profile>(Bridge.SetLedStatus("0"));
            // Switching the LED status off is expected to disable the effect on every entry
            // GetLeds returns.
            Assert.All(Json(Bridge.GetLeds()).EnumerateArray(), x => Assert.False(x.GetProperty("EffectEnable").GetBoolean()));
        }

        [Fact]
        public void SyncBetweenBoxes()
        {
            Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectSpeedChange("70", "1"));
            Ok<T_CoreBoxV4_Profile>(Bridge.Apply());
            Ok<object>(Bridge.DeviceChange("box2"));
            // The applied speed 70 on box1 does not reach box2 while sync is off.
            Assert.Equal(0, Speeds(Bridge.GetDeviceData())[0]);
            Ok<object>(Bridge.DeviceChange("box1"));
            Ok<bool>(Bridge.SyncEffectEnable("1"));
            // Sync is switched on globally and for the CoreBoxV4 type, an unknown type fails, and
            // the next Apply on box1 carries its speed 70 to box2.
            Ok<List<string>>(Bridge.SyncEffectEnableDevice("CoreBoxV4", "1"));
            Fails(Bridge.SyncEffectEnableDevice("Mouse", "1"));
            Ok<T_CoreBoxV4_Profile>(Bridge.Apply());
            Ok<object>(Bridge.DeviceChange("box2"));
            Assert.Equal(70, Speeds(Bridge.GetDeviceData())[0]);
        }

        [Fact]
        public void ColourPresets()
        {
            Ok<string>(Bridge.SetColors("#ff0000,#00ff00"));
            Ok<string>(Bridge.SetColorBars("rainbow"));
            // An empty colour list is rejected; the presets set before Start are read back
            // unchanged after it.
            Fails(Bridge.SetColors(""));
            Ok<object>(Bridge.Start());
            Assert.Equal("#ff0000,#00ff00", Ok<string>(Bridge.GetColors()));
            Assert.Equal("rainbow", Ok<string>(Bridge.GetColorBars()));
        }

        [Fact]
        public void ButtonsAndKeys()
        {
            Ok<string[]>(Bridge.MacroAdd("m1"));
            // SetMacro needs an existing macro, which is why m1 is added first and binding the
            // unknown m2 fails below.
            Ok<T_CoreBoxV4_Profile>(Bridge.SetMacro("4", "m1", "once", "2"));
            Ok<T_CoreBoxV4_Profile>(Bridge.SetKeyboard("5", "f5", "key"));
            Ok<T_CoreBoxV4_Profile>(Bridge.SetButton("6", "Sniper", "mouse", "400"));
            Ok<T_CoreBoxV4_Profile>(Bridge.SetText("7", "hello"));
            Ok<T_CoreBoxV4_Profile>(Bridge.Apply());
            Ok<object>(Bridge.Start());
            // Each key number maps to a type tag followed by its arguments, read back after Apply
            // and Start; the key name f5 is stored as F5.
            var buttons = Ok<Dictionary<string, string[]>>(Bridge.GetButtonList());
            Assert.Equal(new[] { "Keyboard", "F5", "key" }, buttons["5"]);
            Assert.Equal(new[] { "Button", "Sniper", "mouse", "400" }, buttons["6"]);
            Assert.Equal("m1", buttons["4"][1]);
            Fails(Bridge.SetKeyboard("5", "NoSuchKey", "key"));
            Fails(Bridge.SetMacro("4", "m2", "once", "2"));
            // A DPI of 0 on a button and an app binding whose last argument is empty are rejected.
            Fails(Bridge.SetButton("6", "Sniper", "mouse", "0"));
            Fails(Bridge.SetApp("8", "exe", ""));
        }

        [Fact]
        public void KeyboardLayerAndGameKeys()
        {
            Ok<T_CoreBoxV4_Profile>(Bridge.SetKeyBoardLayer("2"));
            // The value 1 blocks the named key, stored in BlockedKeys under that name; a negative
            // layer and the unknown key name Windows fail.
            var profile = Ok<T_CoreBoxV4_Profile>(Bridge.SetKeyBoardGame("LeftWindows", "1"));
            Assert.Equal(2, profile.KeyBoardLayer);
            Assert.True(profile.BlockedKeys["LeftWindows"]);
            Fails(Bridge.SetKeyBoardLayer("-1"));
            Fails(Bridge.SetKeyBoardGame("Windows", "1"));
        }

        [Fact]
        public void Dpi()
        {
            // With three levels, DpiChange takes a 0-based index, so index 2 is the last one:
            // DpiValueChange writes 1600 into DpiValues[2] and index 3 fails.
            Ok<T_CoreBoxV4_Profile>(Bridge.DpiLeveChange("3"));
            Ok<T_CoreBoxV4_Profile>(Bridge.DpiChange("2"));
            Ok<T_CoreBoxV4_Profile>(Bridge.LodChange("1"));
            Ok<T_CoreBoxV4_Profile>(Bridge.RateChange("1000"));
            Assert.Equal(new[] { 0, 0, 1600 }, Ok<T_CoreBoxV4_Profile>(Bridge.DpiValueChange("1600")).DpiValues);
            Fails(Bridge.DpiChange("3"));
            Fails(Bridge.RateChange("0"));
            // Cutting the levels to one pulls the selected index back to 0.
            Assert.Equal(0, Ok<T_CoreBoxV4_Profile>(Bridge.DpiLeveChange("1")).DpiIndex);
        }

        [Fact]
        public void Boards()
        {
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            // Board 1 is bound to Work, so switching to it selects that profile; an unbound board
            // or an unknown profile fails.
            Ok<Dictionary<string, string>>(Bridge.SetBoard("1", "Work"));
            Assert.Equal("Work", Ok<T_CoreBoxV4_Profile>(Bridge.BoardChange("1")).Name);
            Assert.Equal("1", Json(Bridge.GetBoard()).GetProperty("Board").GetString());
            Fails(Bridge.BoardChange("2"));
            Fails(Bridge.SetBoard("2", "Nothing"));
        }

        [Fact]
        public void Macros()
        {
            Ok<string[]>(Bridge.MacroAdd("m1"));
            Ok<string>(Bridge.MacroSave("m1", "down A"));
            Ok<string[]>(Bridge.MacroCopy("m1", "m2"));
            // Copy and then rename keep the saved text, so m3 still holds "down A"; adding an
            // existing name or saving to the deleted m1 fails.
            Assert.Equal(new[] { "m1", "m3" }, Ok<string[]>(Bridge.MacroUpdate("m2", "m3")));
            Assert.Equal("down A", Ok<string>(Bridge.GetMacroDeatil("m3")));
            Assert.Equal(new[] { "m3" }, Ok<string[]>(Bridge.MacroDel("m1")));
            Fails(Bridge.MacroAdd("m3"));
            Fails(Bridge.MacroSave("m1", "x"));
        }

        [Fact]
        public void MacroImportExport()
        {
            // The import takes the macro's name from the file name, so m1 exported as m2 plus the
            // macro suffix comes back as m2, and importing it a second time fails as a duplicate.
            var file = Path.Combine(data, "m2" + Ok<string>(Bridge.GetMacroSuffix()));
            Ok<string[]>(Bridge.MacroAdd("m1"));
            Ok<string>(Bridge.MacroSave("m1", "down B"));
            Ok<string>(Bridge.MacroExport("m1", file));
            Ok<string[]>(Bridge.MacroImport(file));
            Assert.Equal("down B", Ok<string>(Bridge.GetMacroDeatil("m2")));
            Fails(Bridge.MacroImport(file));
        }

        [Fact]
        public void Games()
        {
            Ok<object>(Bridge.AddGame("g1"));
            Ok<string[]>(Bridge.ProfileAdd("Work"));
            Ok<object>(Bridge.GameChange("g1"));
            // GameStart fails at first and succeeds once the game has a profile state and an
            // image; starting then switches the box to the game's profile Work.
            Fails(Bridge.GameStart("1"));
            Ok<object>(Bridge.GameProfileState("g1", "Work", "1"));
            Ok<object>(Bridge.GameImageChange("g1", "g1.png"));
            Ok<object>(Bridge.GameStart("1"));
            Assert.Equal("Work", Json(Bridge.GetDevice()).GetProperty("Profile").GetString());
            Assert.True(Json(Bridge.GetGameData("box1")).GetProperty("GameStart").GetBoolean());
            Fails(Bridge.AddGame("g1"));
            Ok<object>(Bridge.DelGame("g1"));
            // With an empty box id the games map is still returned, and it is empty once g1 is
            // deleted.
            Assert.Equal("{}", Json(Bridge.GetGameData("")).GetProperty("Games").GetRawText());
        }

        [Fact]
        public void DiscoverProfiles()
        {
            var shared = Ok<T_CoreBoxV4_Profile>(Bridge.CoreBoxV4_EffectSpeedChange("60", "0"));
            var json = JsonSerializer.Serialize(shared);
            Ok<T_CoreBoxV4_Profile>(Bridge.Cancel());
            // The profile edited to speed 60 is serialized, and Cancel puts the box back to 0;
            // GetDiscoverData saves the JSON under the given file name and lists it,
            // SetDiscoverData loads it back, and JSON holding only a Name is rejected.
            Assert.Equal(new[] { "fast.json" }, Ok<string[]>(Bridge.GetDiscoverData(json, "fast.json")));
            Assert.Equal(60, Speeds(Bridge.SetDiscoverData("fast.json"))[0]);
            Fails(Bridge.GetDiscoverData("{\"Name\":\"x\"}", "bad.json"));
        }

        [Fact]
        public void FirmwareUpgrade()
        {
            // The Firmware folder exists after Start. With flag 0 only the file newer than the
            // box's version 1.0 is listed, with 1 both are, and after the upgrade box1 reports the
            // version taken from the file name, 2.0; a wrong device type fails.
            File.WriteAllText(Path.Combine(data, "Firmware", "0.9.bin"), "old");
            File.WriteAllText(Path.Combine(data, "Firmware", "2.0.bin"), "new");
            var newer = Ok<string[]>(Bridge.GetLocalFWUpgradeList("0"));
            Assert.Equal("2.0.bin", Path.GetFileName(Assert.Single(newer)));
            Assert.Equal(2, Ok<string[]>(Bridge.GetLocalFWUpgradeList("1")).Length);
            Fails(Bridge.FWUpgrade("box1", "Mouse", newer[0]));
            Ok<object>(Bridge.FWUpgrade("box1", "CoreBoxV4", newer[0]));
            Assert.Equal("2.0", Json(Bridge.GetConnectionDevice())[0].GetProperty("Version").GetString());
        }
    }
}
