/*
 * Each public method handles one front-end call by passing its work to Run, which wraps the
 * returned value in a successful JsonResult and turns any exception into a failed one carrying its
 * message. Most calls fail until Start has run. Start picks the data folder, loads or creates
 * setting.json, finds the USB devices and makes the first one current. All calls share state
 * through static fields. Apply copies the working profile into the settings, sends it to the box
 * and saves, while Cancel, ProfileChange and DeviceChange replace it and drop unapplied changes.
 * Macros, discover profiles and firmware are plain files in folders under the data path.
 */
using System.Text.Json;
using Zalmenia.CoreBoxV4.USBDev.Lib;
using Zalmenia.Equipment.Entity.Lib;
using Zalmenia.Framework.Core.Lib.Option;

namespace Zalmenia.Com.Lib
{
    /// <summary>
    /// The logic behind Bridge: the saved data of every box, the connected boxes, the current one and
    /// edit, the copy of its current profile that the edit calls change until Apply stores it.
    /// </summary>
    public static class SystemOper
    {
        /// <summary>
        /// A named game, stored with its image and the profiles bound to it; GameStart selects the
        /// first name in Profiles.
        /// </summary>
        public class Game
        {
            public string Image { get; set; }
            public List<string> Profiles { get; set; } = new List<string>();
        }

        /// <summary>
        /// Saved state of one device: Profile, Board and Game hold the names of the current
        /// profile, board and game, and Boards maps a board id to a profile name.
        /// </summary>
        public class DeviceData
        {
            public List<T_CoreBoxV4_Profile> Profiles { get; set; } = new List<T_CoreBoxV4_Profile>();
            public string Profile { get; set; }
            public Dictionary<string, string> Boards { get; set; } = new Dictionary<string, string>();
            public string Board { get; set; }
            public Dictionary<string, Game> Games { get; set; } = new Dictionary<string, Game>();
            public string Game { get; set; }
            public bool GameStart { get; set; }
        }

        /// <summary>
        /// Everything written to setting.json. Devices is keyed by device id and keeps entries for
        /// boxes that are not connected now. Colors and ColorBars are stored as the strings the
        /// front end sends.
        /// </summary>
        public class Setting
        {
            public Dictionary<string, DeviceData> Devices { get; set; } = new Dictionary<string, DeviceData>();
            public string Colors { get; set; }
            public string ColorBars { get; set; }
            public bool Sync { get; set; }
            public List<string> SyncTypes { get; set; } = new List<string>();
        }

        private const string MacroSuffix = ".macro";
        private const string NoDevice = "No device connected";
        /// <summary>
        /// Set by Start, either from the ZALMENIA_DATA environment variable or to the Data folder
        /// beside the program.
        /// </summary>
        private static string dataPath;
        private static Setting setting;
        /// <summary>
        /// Null before Start and after Close; Run treats null as not started.
        /// </summary>
        private static List<UsbDevice> devices;
        private static UsbDevice device;
        /// <summary>
        /// Working copy of the current device's current profile. It is a separate object from the
        /// one in setting, so edits reach the settings only through Apply.
        /// </summary>
        private static T_CoreBoxV4_Profile edit;
        /// <summary>
        /// "0" makes the plain Effect* calls pass fan id 0; "1" makes them loop over selFans
        /// instead.
        /// </summary>
        private static string range = "0";
        /// <summary>
        /// Fan ids from 1 to COUNT_FAN, set by EffectSetSelKeyList.
        /// </summary>
        private static int[] selFans = new int[0];

        /// <summary>
        /// needStart is false only for calls that read no device or setting state, so they also
        /// work before Start. Run does not undo steps that ran before an exception; an edit made
        /// before a later step throws stays in place.
        /// </summary>
        private static JsonResult Run(Func<object> body, bool needStart = true)
        {
            try
            {
                if (needStart && devices == null)
                {
                    throw new InvalidOperationException("Not started: call Start first");
                }
                return JsonResult.Ok(body());
            }
            catch (Exception ex)
            {
                return JsonResult.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Edit is read before change runs, so with no current device the call fails without
        /// changing anything; the result is the whole changed edit.
        /// </summary>
        private static JsonResult Change(Action<T_CoreBoxV4_Profile> change)
        {
            return Run(() =>
            {
                change(Edit);
                return edit;
            });
        }

        /// <summary>
        /// With range "1" and an empty selection the loop runs zero times, yet the call still
        /// succeeds and returns edit unchanged.
        /// </summary>
        private static JsonResult ChangeFans(Action<T_CoreBoxV4_Profile, int> change)
        {
            return Change(profile =>
            {
                foreach (var fan in range == "0" ? new[] { 0 } : selFans)
                {
                    change(profile, fan);
                }
            });
        }

        /// <summary>
        /// The button id is checked before the assignment is built, so an empty id fails first. An
        /// existing assignment for that id is replaced whole.
        /// </summary>
        private static JsonResult Assign(string buttonId, Func<string[]> assignment)
        {
            return Change(profile => profile.Buttons[Need(buttonId, "Button id")] = assignment());
        }

        private static UsbDevice Device
        {
            // Fails when no device was found at Start or after Close.
            get { return device ?? throw new InvalidOperationException(NoDevice); }
        }

        private static T_CoreBoxV4_Profile Edit
        {
            // Checks the device rather than edit, because edit is only set while a device is
            // current.
            get { return device == null ? throw new InvalidOperationException(NoDevice) : edit; }
        }

        private static DeviceData Data
        {
            // Start adds an entry for every found device id, and DeviceChange only picks found
            // devices, so this lookup has a key for the current device.
            get { return setting.Devices[Device.Id]; }
        }

        private static T Copy<T>(T value)
        {
            // A JSON round trip gives a deep copy with no shared lists or arrays. Only what
            // System.Text.Json serializes survives the copy.
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
        }

        private static string InData(string name)
        {
            return Path.Combine(dataPath, name);
        }

        private static void Save()
        {
            // Writes the whole Setting each time, replacing the file.
            File.WriteAllText(InData("setting.json"), JsonSerializer.Serialize(setting));
        }

        private static T Saved<T>(T value)
        {
            Save();
            return value;
        }

        private static string Need(string value, string what)
        {
            return string.IsNullOrWhiteSpace(value) ? throw new ArgumentException($"{what} must not be empty") : value;
        }

        private static string Free(string name, IEnumerable<string> taken)
        {
            // Need runs first, so an empty name fails as empty before it is checked against the
            // taken names.
            return taken.Contains(Need(name, "Name")) ? throw new ArgumentException($"'{name}' is taken") : name;
        }

        private static int Number(string value, string what, int min, int max = int.MaxValue)
        {
            // Example: Number("5", "fan id", 1, 8) gives 5, while "0", "9" or "abc" throw.
            return int.TryParse(value, out var number) && number >= min && number <= max
                ? number
                : throw new ArgumentException($"'{value}' is not a valid {what}");
        }

        private static T Get<T>(Dictionary<string, T> items, string key, string what)
        {
            // A null key becomes "" because Dictionary throws on a null key; the lookup then just
            // misses and gives the "No ..." error.
            return items.TryGetValue(key ?? "", out var item) ? item : throw new ArgumentException($"No {what} '{key}'");
        }

        private static UsbDevice Connected(string id)
        {
            return devices.Find(x => x.Id == id) ?? throw new ArgumentException($"No device '{id}' connected");
        }

        private static object DeviceList()
        {
            return devices.Select(x => new { x.Id, x.Type, x.Version }).ToArray();
        }

        private static T_CoreBoxV4_Profile NewProfile(string name)
        {
            var profile = T_CoreBoxV4_Profile.Default();
            profile.Name = name;
            return profile;
        }

        private static DeviceData NewDeviceData()
        {
            // The profile list and the current name start in step, so Current finds "Default".
            return new DeviceData { Profiles = { NewProfile("Default") }, Profile = "Default" };
        }

        private static T_CoreBoxV4_Profile Current(UsbDevice usb)
        {
            var data = setting.Devices[usb.Id];
            // Looks up the stored profile, not edit, so the result carries no unapplied changes.
            return data.Profiles.Find(x => x.Name == data.Profile);
        }

        private static T_CoreBoxV4_Profile Profile(string name)
        {
            return Data.Profiles.Find(x => x.Name == name) ?? throw new ArgumentException($"No profile '{name}'");
        }

        private static string[] Names()
        {
            return Data.Profiles.Select(x => x.Name).ToArray();
        }

        private static T_CoreBoxV4_Profile ReadProfile(string json)
        {
            var profile = JsonSerializer.Deserialize<T_CoreBoxV4_Profile>(json);
            // A JSON text without Fans, or the literal null, is refused; this is the only check
            // that the text is a profile.
            return profile?.Fans != null ? profile : throw new ArgumentException("Not a profile");
        }

        /// <summary>
        /// Replaces edit before sending, so unapplied changes to the previous profile are dropped.
        /// It also stores the chosen name and saves, so the choice outlasts a restart.
        /// </summary>
        private static T_CoreBoxV4_Profile Select(string name)
        {
            edit = Copy(Profile(name));
            Data.Profile = name;
            Device.Send(edit);
            return Saved(edit);
        }

        private static T_CoreBoxV4_Profile Replace(T_CoreBoxV4_Profile profile)
        {
            // Keeps the current name and icon, so Apply overwrites the right stored profile and
            // does not change its icon. The new edit is neither sent nor saved until Apply.
            profile.Name = Edit.Name;
            profile.Icon = edit.Icon;
            edit = profile;
            return edit;
        }

        private static object GameData(DeviceData data)
        {
            return new { data.Games, data.Game, data.GameStart };
        }

        private static string[] MacroNames()
        {
            // Sorted names without the .macro suffix, e.g. "Jump.macro" is listed as "Jump".
            return Directory.GetFiles(InData("Macro"), "*" + MacroSuffix).Select(Path.GetFileNameWithoutExtension).Order().ToArray();
        }

        private static string[] DiscoverNames()
        {
            return Directory.GetFiles(InData("Discover")).Select(Path.GetFileName).Order().ToArray();
        }

        private static object DeviceInfo()
        {
            // Device is read first, so with no device the call fails before the later uses of the
            // device field.
            return new { Device.Id, device.Type, device.Version, Profiles = Names(), Data.Profile, Data.Board };
        }

        private static string MacroFile(string name, bool exists)
        {
            // Example: name "Jump" gives <data>/Macro/Jump.macro. exists true requires the file to
            // exist (read, save, delete); false requires it to be absent (add, copy or rename
            // target).
            var file = Path.Combine(dataPath, "Macro", Need(name, "Macro name") + MacroSuffix);
            if (File.Exists(file) != exists)
            {
                throw new ArgumentException(exists ? $"No macro '{name}'" : $"Macro '{name}' is taken");
            }
            return file;
        }

        public static JsonResult Start()
        {
            return Run(() =>
            {
                // The folders are created before setting.json is read, and CreateDirectory does
                // nothing when a folder already exists.
                dataPath = Environment.GetEnvironmentVariable("ZALMENIA_DATA") ?? Path.Combine(AppContext.BaseDirectory, "Data");
                foreach (var folder in new[] { "Macro", "Discover", "Firmware" })
                {
                    Directory.CreateDirectory(InData(folder));
                }
                var file = InData("setting.json");
                // Calling Start again reloads the settings from disk and rebuilds edit, so
                // unapplied edits are lost.
                setting = File.Exists(file) ? JsonSerializer.Deserialize<Setting>(File.ReadAllText(file)) : new Setting();
                devices = UsbDevice.Find();
                // Boxes seen before keep their saved data; only new ids get a fresh "Default"
                // profile.
                foreach (var usb in devices.Where(x => !setting.Devices.ContainsKey(x.Id)))
                {
                    setting.Devices[usb.Id] = NewDeviceData();
                }
                Save();
                device = devices.FirstOrDefault();
                // With no device, edit stays null, and device-bound calls fail with the no-device
                // message.
                edit = device == null ? null : Copy(Current(device));
                return DeviceList();
            }, false);
        }

        public static JsonResult StartChecked()
        {
            // Runs Start only the first time; later calls just list the devices without reloading
            // anything.
            return devices == null ? Start() : Run(DeviceList);
        }

        public static JsonResult GetConnectionDevice()
        {
            return Run(DeviceList);
        }

        public static JsonResult DeviceChange(string id)
        {
            return Run(() =>
            {
                device = Connected(id);
                // Switching devices drops any unapplied edit of the previous device.
                edit = Copy(Current(device));
                return DeviceInfo();
            });
        }

        public static JsonResult GetDevice()
        {
            return Run(DeviceInfo);
        }

        public static JsonResult GetDeviceData()
        {
            return Run(() => Edit);
        }

        public static JsonResult Close()
        {
            return Run(() =>
            {
                // Saves before closing, so the settings are written even if closing a device
                // throws. edit is kept, but every later call needing Start fails until Start runs
                // again.
                Save();
                devices.ForEach(x => x.Close());
                devices = null;
                device = null;
                return null;
            });
        }

        public static JsonResult FactoryReset()
        {
            return Run(() =>
            {
                // Replaces this device's profiles, boards and games with a single "Default"
                // profile; other devices are untouched.
                setting.Devices[Device.Id] = NewDeviceData();
                return Select("Default");
            });
        }

        public static JsonResult ProfileAdd(string profileName)
        {
            return Run(() =>
            {
                Data.Profiles.Add(NewProfile(Free(profileName, Names())));
                return Saved(Names());
            });
        }

        public static JsonResult ProfileCopy(string profileName, string copyName)
        {
            return Run(() =>
            {
                // Copies the stored profile, so the copy does not include unapplied changes in
                // edit.
                var copy = Copy(Profile(profileName));
                copy.Name = Free(copyName, Names());
                Data.Profiles.Add(copy);
                return Saved(Names());
            });
        }

        /// <summary>
        /// profiles: comma-separated names; at least one profile must remain.
        /// </summary>
        public static JsonResult ProfileDel(string profiles)
        {
            return Run(() =>
            {
                // Every name must exist, or the call fails before anything is removed. Example:
                // with A, B and C stored, "A,C" removes two; "A,B,C" is refused.
                var gone = Need(profiles, "Profiles").Split(',').Select(Profile).ToList();
                if (Data.Profiles.All(gone.Contains))
                {
                    throw new InvalidOperationException("At least one profile must remain");
                }
                Data.Profiles.RemoveAll(gone.Contains);
                // When the current profile was deleted, the first remaining one is selected and
                // sent to the device.
                if (!Names().Contains(Data.Profile))
                {
                    Select(Data.Profiles[0].Name);
                }
                return Saved(Names());
            });
        }

        /// <summary>
        /// Renames the current profile.
        /// </summary>
        public static JsonResult ProfileUpdate(string newName)
        {
            return Run(() =>
            {
                Profile(Data.Profile).Name = Free(newName, Names());
                // The stored profile, the current name and edit are renamed together, so the next
                // Apply still finds the profile by name.
                Data.Profile = edit.Name = newName;
                return Saved(Names());
            });
        }

        public static JsonResult ProfileIconChange(string profileName, string img)
        {
            return Run(() =>
            {
                Profile(profileName).Icon = img;
                // Updates edit too, since Apply copies edit over the stored profile and would
                // otherwise restore the old icon.
                if (profileName == Data.Profile)
                {
                    edit.Icon = img;
                }
                return Saved(Names());
            });
        }

        public static JsonResult ProfileChange(string profileName)
        {
            return Run(() => Select(profileName));
        }

        public static JsonResult ProfileImport(string profilePath)
        {
            return Run(() =>
            {
                var profile = ReadProfile(File.ReadAllText(profilePath));
                // The return value is unused; the call is there to refuse an empty or taken name.
                Free(profile.Name, Names());
                Data.Profiles.Add(profile);
                return Saved(Names());
            });
        }

        public static JsonResult ProfileExport(string profileName, string export)
        {
            return Run(() =>
            {
                // Exports the stored profile, not the unapplied edit.
                File.WriteAllText(export, JsonSerializer.Serialize(Profile(profileName)));
                return export;
            });
        }

        /// <summary>
        /// With sync on for this box's type, the fans' lighting also goes to the other synced boxes.
        /// </summary>
        public static JsonResult Apply()
        {
            return Run(() =>
            {
                // Stores a copy, so later edits do not reach the saved profile before the next
                // Apply.
                Data.Profiles[Data.Profiles.FindIndex(x => x.Name == Data.Profile)] = Copy(Edit);
                device.Send(edit);
                // Example: with Sync on and SyncTypes ["X"], applying on an X box copies its fans'
                // EffectInfo into the stored current profile of every other connected X box, then
                // sends that profile to the box.
                if (setting.Sync && setting.SyncTypes.Contains(device.Type))
                {
                    foreach (var other in devices.Where(x => x != device && setting.SyncTypes.Contains(x.Type)))
                    {
                        var profile = Current(other);
                        for (int i = 0; i < profile.Fans.Length; i++)
                        {
                            profile.Fans[i].EffectInfo = Copy(edit.Fans[i].EffectInfo);
                        }
                        other.Send(profile);
                    }
                }
                // Saving here also writes the changed profiles of the synced boxes.
                return Saved(edit);
            });
        }

        public static JsonResult Cancel()
        {
            // Drops unapplied changes by copying the stored profile again.
            return Run(() => edit = Copy(Current(Device)));
        }

        public static JsonResult Reset()
        {
            return Run(() => Replace(T_CoreBoxV4_Profile.Default()));
        }

        public static JsonResult CoreBoxV4_EffectEnable(bool enable, string extra)
        {
            // The CoreBoxV4_ calls take the fan id from extra and ignore range and selFans. A
            // non-number in extra throws, which Run reports as a failure.
            return Change(profile => profile.EffectEnable(enable, int.Parse(extra)));
        }

        public static JsonResult CoreBoxV4_EffectChange(string effect, string extra)
        {
            return Change(profile => profile.EffectChange(effect.Parse<EffectType>(), int.Parse(extra)));
        }

        public static JsonResult CoreBoxV4_EffectColorChange(string isRandom, string r, string g, string b, string extra)
        {
            return Change(profile => profile.EffectColorChange(isRandom, r, g, b, int.Parse(extra)));
        }

        public static JsonResult CoreBoxV4_EffectSpeedChange(string speed, string extra)
        {
            return Change(profile => profile.EffectSpeedChange(int.Parse(speed), int.Parse(extra)));
        }

        public static JsonResult CoreBoxV4_EffectBrightnessChange(string brightness, string extra)
        {
            return Change(profile => profile.EffectBrightnessChange(int.Parse(brightness), int.Parse(extra)));
        }

        public static JsonResult CoreBoxV4_EffectDirectionChange(string direction, string extra)
        {
            return Change(profile => profile.EffectDirectionChange(direction.Parse<DirectionType>(), int.Parse(extra)));
        }

        /// <summary>
        /// "0": the plain Effect* calls change all fans; "1": only the fans of EffectSetSelKeyList.
        /// </summary>
        public static JsonResult EffectSetKeyRange(string range)
        {
            // The class name is needed because the parameter hides the field.
            return Run(() => SystemOper.range = range == "0" || range == "1" ? range : throw new ArgumentException($"'{range}' is not a range"));
        }

        public static JsonResult EffectSetSelKeyList(string list)
        {
            // Null or empty gives an empty selection, and empty items are skipped, so "1,,3" gives
            // [1, 3]. The field is assigned only after every id passed the check, so one bad id
            // keeps the old selection.
            return Run(() => selFans = (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => Number(x, "fan id", 1, T_CoreBoxV4_Profile.COUNT_FAN)).ToArray());
        }

        public static JsonResult EffectChange(string effect)
        {
            return ChangeFans((profile, fan) => profile.EffectChange(effect.Parse<EffectType>(), fan));
        }

        public static JsonResult EffectColorChange(string isRandom, string r, string g, string b)
        {
            return ChangeFans((profile, fan) => profile.EffectColorChange(isRandom, r, g, b, fan));
        }

        public static JsonResult EffectSpeedChange(string speed)
        {
            return ChangeFans((profile, fan) => profile.EffectSpeedChange(int.Parse(speed), fan));
        }

        public static JsonResult EffectBrightnessChange(string brightness)
        {
            return ChangeFans((profile, fan) => profile.EffectBrightnessChange(int.Parse(brightness), fan));
        }

        public static JsonResult EffectDirectionChange(string direction)
        {
            return ChangeFans((profile, fan) => profile.EffectDirectionChange(direction.Parse<DirectionType>(), fan));
        }

        public static JsonResult EffectColorBarChange(string colorBar)
        {
            return ChangeFans((profile, id) =>
            {
                // Id 0 changes every non-null fan; any other id changes only the fans with that
                // ID. The detail is read, changed and set back through SetEffect.
                foreach (var fan in profile.Fans.Where(x => x != null && (id == 0 || x.ID == id)))
                {
                    var detail = fan.EffectInfo.EffectDetail;
                    detail.ColorBar = colorBar;
                    fan.EffectInfo.SetEffect(detail);
                }
            });
        }

        public static JsonResult SetLedStatus(string start)
        {
            // "1" enables; any other value disables.
            return Change(profile => profile.EffectEnable(start == "1", 0));
        }

        public static JsonResult GetLeds()
        {
            // Reads edit, so the result includes changes not yet applied.
            return Run(() => Edit.Fans.Select(x => new { x.ID, x.EffectInfo.EffectEnable }).ToArray());
        }

        public static JsonResult SyncEffectEnable(string enable)
        {
            return Run(() =>
            {
                setting.Sync = enable == "1";
                return Saved(setting.Sync);
            });
        }

        public static JsonResult SyncEffectEnableDevice(string deviceType, string enable)
        {
            return Run(() =>
            {
                // A type can be added to or removed from the sync list only while a box of that
                // type is connected.
                if (!devices.Any(x => x.Type == deviceType))
                {
                    throw new ArgumentException($"No '{deviceType}' device connected");
                }
                // Removing before adding means turning a type on twice leaves no duplicate entry.
                setting.SyncTypes.Remove(deviceType);
                if (enable == "1")
                {
                    setting.SyncTypes.Add(deviceType);
                }
                return Saved(setting.SyncTypes);
            });
        }

        public static JsonResult GetColors()
        {
            return Run(() => setting.Colors);
        }

        public static JsonResult SetColors(string colors)
        {
            return Run(() =>
            {
                setting.Colors = Need(colors, "Colours");
                return Saved(colors);
            });
        }

        public static JsonResult GetColorBars()
        {
            return Run(() => setting.ColorBars);
        }

        public static JsonResult SetColorBars(string colorBars)
        {
            return Run(() =>
            {
                setting.ColorBars = Need(colorBars, "Colour bars");
                return Saved(colorBars);
            });
        }

        public static JsonResult GetKeyList()
        {
            return Run(() => Extension_Enum.GetItems<ConsoleKey>(), false);
        }

        public static JsonResult GetSupportKey()
        {
            return Run(() => Extension_Enum.GetItems<KeyType>(), false);
        }

        public static JsonResult GetButtonList()
        {
            return Run(() => Edit.Buttons);
        }

        public static JsonResult SetButton(string buttonId, string keyType, string buttonType, string sniperValue)
        {
            return Assign(buttonId, () =>
            {
                // For Sniper the value must be an integer of at least 1; for other kinds it is
                // stored unchecked.
                var key = keyType.Parse<KeyType>();
                if (key == KeyType.Sniper)
                {
                    Number(sniperValue, "sniper value", 1);
                }
                return new[] { "Button", key.ToString(), buttonType, sniperValue };
            });
        }

        public static JsonResult SetKeyboard(string buttonId, string keyboardType, string buttonType)
        {
            return Assign(buttonId, () => new[] { "Keyboard", keyboardType.Parse<ConsoleKey>().ToString(), buttonType });
        }

        public static JsonResult SetMacro(string buttonId, string macroName, string macroPlayType, string macroPlays)
        {
            return Assign(buttonId, () =>
            {
                // The macro must already exist as a file, and the play count must be an integer of
                // at least 1.
                MacroFile(macroName, true);
                Number(macroPlays, "number of plays", 1);
                return new[] { "Macro", macroName, macroPlayType, macroPlays };
            });
        }

        public static JsonResult SetApp(string buttonId, string appType, string path)
        {
            return Assign(buttonId, () => new[] { "App", appType, Need(path, "Path") });
        }

        public static JsonResult SetText(string buttonId, string text)
        {
            return Assign(buttonId, () => new[] { "Text", Need(text, "Text") });
        }

        public static JsonResult SetKeyBoardLayer(string keyBoardLayer)
        {
            return Change(profile => profile.KeyBoardLayer = Number(keyBoardLayer, "keyboard layer", 0));
        }

        public static JsonResult SetKeyBoardGame(string blockedKeysType, string status)
        {
            return Change(profile => profile.BlockedKeys[blockedKeysType.Parse<ConsoleKey>().ToString()] = status == "1");
        }

        public static JsonResult DpiLeveChange(string level)
        {
            return Change(profile =>
            {
                var values = profile.DpiValues;
                // Growing pads the array with 0, and shrinking cuts stages from the end. Example:
                // [400, 800, 1600] with index 2 and level "2" becomes [400, 800] with index 1.
                Array.Resize(ref values, Number(level, "number of DPI stages", 1));
                profile.DpiValues = values;
                profile.DpiIndex = Math.Min(profile.DpiIndex, values.Length - 1);
            });
        }

        /// <summary>
        /// dpiIndex counts the stages from 0.
        /// </summary>
        public static JsonResult DpiChange(string dpiIndex)
        {
            // The upper bound follows the current stage count, e.g. with 3 stages only "0" to "2"
            // pass.
            return Change(profile => profile.DpiIndex = Number(dpiIndex, "DPI stage", 0, profile.DpiValues.Length - 1));
        }

        public static JsonResult DpiValueChange(string dpiValue)
        {
            return Change(profile => profile.DpiValues[profile.DpiIndex] = Number(dpiValue, "DPI value", 1));
        }

        public static JsonResult LodChange(string lodValue)
        {
            return Change(profile => profile.Lod = Number(lodValue, "lift-off distance", 0));
        }

        public static JsonResult RateChange(string rate)
        {
            return Change(profile => profile.Rate = Number(rate, "rate", 1));
        }

        public static JsonResult GetBoard()
        {
            return Run(() => new { Data.Boards, Data.Board });
        }

        public static JsonResult SetBoard(string boardId, string profileName)
        {
            return Run(() =>
            {
                // The stored name comes from the found profile, so a board can only be bound to an
                // existing profile.
                Data.Boards[Need(boardId, "Board id")] = Profile(profileName).Name;
                return Saved(Data.Boards);
            });
        }

        public static JsonResult BoardChange(string boardId, bool changeProfile)
        {
            return Run(() =>
            {
                // The board must already be bound with SetBoard. It becomes current either way;
                // changeProfile also selects and sends its profile.
                var profileName = Get(Data.Boards, boardId, "profile bound to board");
                Data.Board = boardId;
                if (changeProfile)
                {
                    Select(profileName);
                }
                return Saved(edit);
            });
        }

        /// <summary>
        /// device: a device id, or empty for the current device.
        /// </summary>
        public static JsonResult GetGameData(string device)
        {
            // A given id can name any device in the settings, connected or not; an empty id needs
            // a current device.
            return Run(() => GameData(string.IsNullOrEmpty(device) ? Data : Get(setting.Devices, device, "device")));
        }

        public static JsonResult AddGame(string game)
        {
            return Run(() =>
            {
                Data.Games[Free(game, Data.Games.Keys)] = new Game();
                return Saved(GameData(Data));
            });
        }

        public static JsonResult GameImageChange(string game, string imgPath)
        {
            return Run(() =>
            {
                Get(Data.Games, game, "game").Image = imgPath;
                return Saved(GameData(Data));
            });
        }

        public static JsonResult DelGame(string game)
        {
            return Run(() =>
            {
                Get(Data.Games, game, "game");
                // If this was the current game, no game stays current, and GameStart "1" then
                // fails until GameChange picks another.
                Data.Games.Remove(game);
                if (Data.Game == game)
                {
                    Data.Game = null;
                }
                return Saved(GameData(Data));
            });
        }

        public static JsonResult GameChange(string game)
        {
            return Run(() =>
            {
                Get(Data.Games, game, "game");
                Data.Game = game;
                return Saved(GameData(Data));
            });
        }

        /// <summary>
        /// state "1" binds the profile to the game, any other value unbinds it.
        /// </summary>
        public static JsonResult GameProfileState(string game, string profile, string state)
        {
            return Run(() =>
            {
                var profiles = Get(Data.Games, game, "game").Profiles;
                // The profile must exist. Removing before adding avoids duplicates and moves a
                // re-bound profile to the end, which changes which profile GameStart picks.
                profiles.Remove(Profile(profile).Name);
                if (state == "1")
                {
                    profiles.Add(profile);
                }
                return Saved(GameData(Data));
            });
        }

        /// <summary>
        /// "1" starts game mode on the current game's first bound profile; other values stop it.
        /// </summary>
        public static JsonResult GameStart(string state)
        {
            return Run(() =>
            {
                if (state == "1")
                {
                    var game = Get(Data.Games, Data.Game, "game");
                    // Select fails if the first bound name no longer names a profile, and in that
                    // case the flag below is left unchanged. Any value other than "1" only clears
                    // the flag and keeps the current profile.
                    Select(game.Profiles.FirstOrDefault() ?? throw new InvalidOperationException($"Game '{Data.Game}' has no profile"));
                }
                Data.GameStart = state == "1";
                return Saved(GameData(Data));
            });
        }

        public static JsonResult GetMacroList()
        {
            return Run(MacroNames);
        }

        public static JsonResult GetMacroDeatil(string name)
        {
            return Run(() => File.ReadAllText(MacroFile(name, true)));
        }

        public static JsonResult MacroAdd(string name)
        {
            return Run(() =>
            {
                // Creates an empty macro file; MacroSave fills it later.
                File.WriteAllText(MacroFile(name, false), "");
                return MacroNames();
            });
        }

        public static JsonResult MacroCopy(string name, string copyName)
        {
            return Run(() =>
            {
                // The source is checked before the copy name, so a missing source is reported
                // first.
                File.Copy(MacroFile(name, true), MacroFile(copyName, false));
                return MacroNames();
            });
        }

        public static JsonResult MacroDel(string name)
        {
            return Run(() =>
            {
                File.Delete(MacroFile(name, true));
                return MacroNames();
            });
        }

        public static JsonResult MacroUpdate(string oldName, string newName)
        {
            return Run(() =>
            {
                File.Move(MacroFile(oldName, true), MacroFile(newName, false));
                return MacroNames();
            });
        }

        public static JsonResult MacroSave(string name, string content)
        {
            return Run(() =>
            {
                File.WriteAllText(MacroFile(name, true), content);
                return content;
            });
        }

        public static JsonResult GetMacroSuffix()
        {
            return Run(() => MacroSuffix, false);
        }

        public static JsonResult MacroImport(string name)
        {
            return Run(() =>
            {
                // name is a path to the file being imported; its file name without extension
                // becomes the macro name, e.g. ".../Jump.macro" is stored as "Jump".
                File.Copy(name, MacroFile(Path.GetFileNameWithoutExtension(name), false));
                return MacroNames();
            });
        }

        public static JsonResult MacroExport(string name, string export)
        {
            return Run(() =>
            {
                // Overwrites an existing file at the export path.
                File.Copy(MacroFile(name, true), export, true);
                return export;
            });
        }

        public static JsonResult GetDiscoverList()
        {
            return Run(DiscoverNames);
        }

        public static JsonResult GetDiscoverData(string disCoverData, string filename)
        {
            return Run(() =>
            {
                // Refuses text that is not a profile before anything is written; an existing file
                // with the same name is overwritten.
                ReadProfile(disCoverData);
                File.WriteAllText(Path.Combine(dataPath, "Discover", Need(filename, "File name")), disCoverData);
                return DiscoverNames();
            });
        }

        public static JsonResult SetDiscoverData(string file_name)
        {
            // Loads the file into edit, keeping the current name and icon; nothing is sent or
            // stored until Apply.
            return Run(() => Replace(ReadProfile(File.ReadAllText(Path.Combine(dataPath, "Discover", Need(file_name, "File name"))))));
        }

        /// <summary>
        /// Firmware/&lt;version&gt;.bin files newer than the device's version; all when unusual is "1".
        /// </summary>
        public static JsonResult GetLocalFWUpgradeList(string unusual)
        {
            return Run(() =>
            {
                // A device version that Version cannot parse makes the call fail.
                var current = Version.Parse(Device.Version);
                // Returns full paths. Example: with device version 1.2 and files 1.1.bin, 1.3.bin
                // and beta.bin, "0" gives only 1.3.bin and "1" gives all three.
                return Directory.GetFiles(InData("Firmware"), "*.bin").Order()
                    .Where(x => unusual == "1" || Version.TryParse(Path.GetFileNameWithoutExtension(x), out var version) && version > current)
                    .ToArray();
            });
        }

        public static JsonResult FWUpgrade(string device, string fwDevice, string binPath)
        {
            return Run(() =>
            {
                var usb = Connected(device);
                // Refuses firmware whose stated type differs from the device's type, before the
                // file is read.
                if (usb.Type != fwDevice)
                {
                    throw new ArgumentException($"The firmware is for '{fwDevice}', not for '{usb.Type}'");
                }
                usb.Upgrade(File.ReadAllBytes(binPath), Path.GetFileNameWithoutExtension(binPath));
                return DeviceList();
            });
        }
    }
}
