/*
 * Exposes a flat set of public static entry points that take only strings, or nothing, and return
 * the JsonResult from the SystemOper method of the same name, with arguments in the same order.
 * The class holds no fields, so any state and any required call order live behind SystemOper, not
 * here. Only two methods change what they pass on: CoreBoxV4_EffectEnable turns its text flag into
 * a bool, and BoardChange adds a fixed true. Everything else, including numeric-looking values
 * such as colour channels, speeds and DPI values, is handed over as raw text with no checks,
 * trimming or null handling.
 */
using Zalmenia.Com.Lib;
using Zalmenia.Framework.Core.Lib.Option;

namespace Bridge.Lib
{
    /// <summary>
    /// The class is not static, but every member is, so an instance carries nothing and callers use
    /// the type name directly.
    /// </summary>
    public  class Bridge
    {
        //无参方法
        public static JsonResult GetKeyList()
        {
            // The result is returned exactly as SystemOper builds it, with no wrapping or error
            // translation, so callers see SystemOper's success and failure shapes unchanged.
            return SystemOper.GetKeyList();
        }

        //无参方法
        public static JsonResult GetButtonList()
        {
            return SystemOper.GetButtonList();
        }

        //无参方法
        public static JsonResult GetSupportKey()
        {
            return SystemOper.GetSupportKey();
        }

        //多参方法
        public static JsonResult SetButton(string buttonId,string keyType,string buttonType, string sniperValue)
        {
            // sniperValue stays text even when it holds a number, so "800" reaches SystemOper as a
            // string and any conversion happens past this layer.
            return SystemOper.SetButton(buttonId, keyType, buttonType, sniperValue);
        }

        //多参方法
        public static JsonResult SetKeyboard(string buttonId,string keyboardType,string buttonType)
        {
            // keyboardType and buttonType are adjacent strings, so swapping them at a call site
            // still compiles; this wrapper keeps the declared order when forwarding.
            return SystemOper.SetKeyboard(buttonId, keyboardType,buttonType);
        }

        public static JsonResult SetMacro(string buttonId, string macroName, string macroPlayType,string macroPlays)
        {
            // A play count such as "3" in macroPlays arrives at SystemOper as the string "3"; this
            // layer does not check that it is numeric.
            return SystemOper.SetMacro(buttonId, macroName,macroPlayType,macroPlays);
        }

        public static JsonResult SetApp(string buttonId,string appType,string path)
        {
            // path is forwarded as given, with no existence check or normalisation here.
            return SystemOper.SetApp(buttonId, appType, path);
        }

        public static JsonResult SetText(string buttonId, string text)
        {
            // An empty or null text is passed through as is; nothing here rejects it.
            return SystemOper.SetText(buttonId, text);
        }

        public static JsonResult CoreBoxV4_EffectEnable(string enable,string extra)
        {
            // Only the exact string "1" becomes true; "0", "true", " 1", an empty string or null
            // all become false, because string equality compares by value and is false against
            // null.
            return SystemOper.CoreBoxV4_EffectEnable(enable=="1", extra);
        }

        /// <summary>
        /// The CoreBoxV4_ methods match the unprefixed Effect methods further down, except that
        /// each carries an extra argument that is passed through untouched.
        /// </summary>
        public static JsonResult CoreBoxV4_EffectChange(string effect, string extra)
        {
            return SystemOper.CoreBoxV4_EffectChange(effect, extra);
        }

        public static JsonResult CoreBoxV4_EffectColorChange(string isRandom, string r, string g, string b,string extra)
        {
            // isRandom stays a string here, unlike the enable flag above, so it is not reduced to
            // "1" versus anything else in this layer; r, g and b are also passed as text, for
            // example "255".
            return SystemOper.CoreBoxV4_EffectColorChange(isRandom, r, g, b,extra);
        }

        public static JsonResult CoreBoxV4_EffectSpeedChange(string speed, string extra)
        {
            return SystemOper.CoreBoxV4_EffectSpeedChange(speed, extra);
        }

        public static JsonResult CoreBoxV4_EffectBrightnessChange(string brightness,string extra)
        {
            return SystemOper.CoreBoxV4_EffectBrightnessChange(brightness,extra);
        }

        public static JsonResult CoreBoxV4_EffectDirectionChange(string direction,string extra)
        {
            return SystemOper.CoreBoxV4_EffectDirectionChange(direction,extra);
        }



        public static JsonResult Start()
        {
            // Start and StartChecked are separate entry points; this class adds no guard against
            // repeated calls, so each call reaches SystemOper.
            return SystemOper.Start();
        }

        public static JsonResult StartChecked()
        {
            return SystemOper.StartChecked();
        }

        public static JsonResult DeviceChange(string device)
        {
            // device is an identifier string forwarded unchanged.
            return SystemOper.DeviceChange(device);
        }

        public static JsonResult GetConnectionDevice()
        {
            return SystemOper.GetConnectionDevice();
        }

        public static JsonResult Close()
        {
            return SystemOper.Close();
        }

        public static JsonResult FactoryReset()
        {
            return SystemOper.FactoryReset();
        }

        public static JsonResult GetColors()
        {
            return SystemOper.GetColors();
        }

        public static JsonResult SetColors(string colors)
        {
            // colors carries the whole set as one string; this layer does not parse or check its
            // format.
            return SystemOper.SetColors(colors);
        }

        public static JsonResult GetColorBars()
        {
            return SystemOper.GetColorBars();
        }

        public static JsonResult SetColorBars(string colorBars)
        {
            return SystemOper.SetColorBars(colorBars);
        }

        public static JsonResult GetLocalFWUpgradeList(string unusual)
        {
            // unusual is forwarded as text and is not interpreted here.
            return SystemOper.GetLocalFWUpgradeList(unusual);
        }

        public static JsonResult FWUpgrade(string device, string fwDevice, string binPath)
        {
            // binPath gets no file check here; device and fwDevice are two separate strings sent
            // in that order.
            return SystemOper.FWUpgrade(device, fwDevice, binPath);
        }

        public static JsonResult GetDiscoverList()
        {
            return SystemOper.GetDiscoverList();
        }

        public static JsonResult GetDiscoverData(string disCoverData, string filename)
        {
            // Both strings keep their order, with the discover data first and the file name
            // second.
            return SystemOper.GetDiscoverData(disCoverData, filename);
        }

        public static JsonResult SetDiscoverData(string file_name)
        {
            return SystemOper.SetDiscoverData(file_name);
        }

        public static JsonResult EffectChange(string effect)
        {
            return SystemOper.EffectChange(effect);
        }

        public static JsonResult EffectSetKeyRange(string range)
        {
            // range and the list below are each single strings, not parsed collections, at this
            // layer.
            return SystemOper.EffectSetKeyRange(range);
        }

        public static JsonResult EffectSetSelKeyList(string list)
        {
            return SystemOper.EffectSetSelKeyList(list);
        }

        public static JsonResult EffectColorChange(string isRandom, string r, string g, string b)
        {
            // This has the same shape as the CoreBoxV4 colour method but without the extra
            // argument.
            return SystemOper.EffectColorChange(isRandom, r, g, b);
        }

        public static JsonResult EffectColorBarChange(string colorBar)
        {
            return SystemOper.EffectColorBarChange(colorBar);
        }

        public static JsonResult EffectSpeedChange(string speed)
        {
            return SystemOper.EffectSpeedChange(speed);
        }

        public static JsonResult EffectBrightnessChange(string brightness)
        {
            return SystemOper.EffectBrightnessChange(brightness);
        }

        public static JsonResult EffectDirectionChange(string direction)
        {
            return SystemOper.EffectDirectionChange(direction);
        }

        public static JsonResult SyncEffectEnable(string enable)
        {
            // enable stays a string here, unlike in CoreBoxV4_EffectEnable, so "1" and "true" both
            // reach SystemOper unchanged.
            return SystemOper.SyncEffectEnable(enable);
        }
        public static JsonResult SyncEffectEnableDevice(string deviceType, string enable)
        {
            return SystemOper.SyncEffectEnableDevice(deviceType, enable);
        }

        public static JsonResult GetGameData(string device)
        {
            return SystemOper.GetGameData(device);
        }

        public static JsonResult AddGame(string game)
        {
            return SystemOper.AddGame(game);
        }

        public static JsonResult GameImageChange(string game, string imgPath)
        {
            return SystemOper.GameImageChange(game, imgPath);
        }

        public static JsonResult DelGame(string game)
        {
            return SystemOper.DelGame(game);
        }

        public static JsonResult GameChange(string game)
        {
            return SystemOper.GameChange(game);
        }

        public static JsonResult GameProfileState(string game,string profile,string state)
        {
            // Three adjacent strings (game, profile, state) are easy to misorder at a call site;
            // they are forwarded in declared order.
            return SystemOper.GameProfileState(game, profile, state);
        }

        public static JsonResult GameStart(string state)
        {
            return SystemOper.GameStart(state);
        }
        public static JsonResult SetKeyBoardLayer(string keyBoardLayer)
        {
            // The layer value is passed as text with no range check.
            return SystemOper.SetKeyBoardLayer(keyBoardLayer);
        }

        public static JsonResult SetKeyBoardGame(string blockedKeysType, string status)
        {
            return SystemOper.SetKeyBoardGame(blockedKeysType, status);
        }

        public static JsonResult SetLedStatus(string start)
        {
            // The parameter named start is forwarded as the only argument.
            return SystemOper.SetLedStatus(start);
        }

        public static JsonResult GetLeds()
        {
            return SystemOper.GetLeds();
        }

        public static JsonResult GetMacroList()
        {
            return SystemOper.GetMacroList();
        }

        public static JsonResult GetMacroDeatil(string name)
        {
            // The name is passed unchanged to the SystemOper method of the same name.
            return SystemOper.GetMacroDeatil(name);
        }

        public static JsonResult MacroAdd(string name)
        {
            return SystemOper.MacroAdd(name);
        }

        public static JsonResult MacroCopy(string name,string copyName)
        {
            // The source name comes first and the new copy name second, the same order as
            // ProfileCopy.
            return SystemOper.MacroCopy(name,copyName);
        }

        public static JsonResult MacroDel(string name)
        {

            return SystemOper.MacroDel(name);
        }

        public static JsonResult MacroUpdate(string oldName, string newName)
        {
            // Takes both the old and new name, unlike ProfileUpdate, which takes only the new one.
            return SystemOper.MacroUpdate(oldName, newName);
        }

        public static JsonResult MacroImport(string name)
        {
            return SystemOper.MacroImport(name);
        }

        public static JsonResult MacroSave(string name,string content)
        {
            return SystemOper.MacroSave(name, content);
        }

        public static JsonResult GetMacroSuffix()
        {
            return SystemOper.GetMacroSuffix();
        }

        public static JsonResult MacroExport(string name,string export)
        {
            // name selects the macro, and export is passed as a separate string with no path
            // handling here.
            return SystemOper.MacroExport(name, export);
        }

        public static JsonResult DpiLeveChange(string level)
        {
            // DpiLeveChange, DpiChange and DpiValueChange are three separate entry points, taking
            // a level, an index and a value, each as text with no range check.
            return SystemOper.DpiLeveChange(level);
        }

        public static JsonResult DpiChange(string dpiIndex)
        {
            return SystemOper.DpiChange(dpiIndex);
        }

        public static JsonResult DpiValueChange(string dpiValue)
        {
            return SystemOper.DpiValueChange(dpiValue);
        } 
         
        public static JsonResult LodChange(string lodValue)
        {
            return SystemOper.LodChange(lodValue);
        }

        public static JsonResult RateChange(string rate)
        {
            return SystemOper.RateChange(rate);
        }

        public static JsonResult GetBoard()
        {
            return SystemOper.GetBoard();
        }

        public static JsonResult SetBoard(string boardId, string profileName)
        {
            return SystemOper.SetBoard(boardId, profileName);
        }

        public static JsonResult BoardChange(string boardId)
        {
            // This is the only wrapper that adds an argument: true is always sent, so callers
            // going through this class cannot pass any other value for it.
            return SystemOper.BoardChange(boardId,true);
        }

        public static JsonResult GetDevice()
        {
            return SystemOper.GetDevice();
        }

        public static JsonResult GetDeviceData()
        {
            return SystemOper.GetDeviceData();
        }

        public static JsonResult ProfileChange(string profileName)
        {
            return SystemOper.ProfileChange(profileName);
        }

        public static JsonResult Cancel()
        {
            // Cancel, Apply and Reset take no arguments; this class holds no pending state for
            // them to act on.
            return SystemOper.Cancel();
        }

        public static JsonResult Apply()
        {
            return SystemOper.Apply();
        }

        public static JsonResult Reset()
        {
            return SystemOper.Reset();
        }

        public static JsonResult ProfileAdd(string profileName)
        {
            return SystemOper.ProfileAdd(profileName);
        }

        public static JsonResult ProfileCopy(string profileName,string copyName)
        {
            return SystemOper.ProfileCopy(profileName, copyName);
        }

        public static JsonResult ProfileDel(string profiles)
        {
            // profiles is one string even though the name is plural; it is not split here.
            return SystemOper.ProfileDel(profiles);
        }

        public static JsonResult ProfileUpdate(string newName)
        {
            // Only the new name is passed, so the profile it renames is whatever SystemOper
            // selects, not one chosen here.
            return SystemOper.ProfileUpdate(newName);
        }

        public static JsonResult ProfileImport(string profilePath)
        {
            return SystemOper.ProfileImport(profilePath);
        }

        public static JsonResult ProfileExport(string profileName,string export)
        {
            // This follows the same name-then-export order as MacroExport.
            return SystemOper.ProfileExport(profileName, export);
        }

        public static JsonResult ProfileIconChange(string profileName,string img)
        {
            // img is forwarded as text with no file check.
            return SystemOper.ProfileIconChange(profileName, img);
        }
    }
}
