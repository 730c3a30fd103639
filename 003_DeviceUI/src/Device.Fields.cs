using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DeviceUILibrary;
using MacroUI;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    public partial class Device : UserControl, IDeviceAction
    {
        /// <summary>The macro last read from a key.</summary>
        MacroAPI.MACRO_DATA_EX MACRO_DATA;
        MacroSDK macroSDK;
        /// <summary>A copy of the colour map (ii) that clicks and drags read their colour from.</summary>
        System.Drawing.Bitmap Map;
        /// <summary>The firmware version as the daemon gives it, e.g. 0x0123.</summary>
        int DeviceVer;
        /// <summary>Set once the profile list is loaded; until then selections aren't sent.</summary>
        bool profilesLoaded;
        ObservableCollection<ProfileName> ProfileList;
        /// <summary>The key layer shown: 0 normal, 1 Fn.</summary>
        int FnType;
        /// <summary>A key is selected, so the macro page may show.</summary>
        bool MacroList_Enable;
        /// <summary>Held here so the daemon's callback isn't collected while the device is open.</summary>
        LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;
        /// <summary>The rapid-trigger keys of the advanced layer shown: KeySettingList (0) or KeySettingList_Fn.</summary>
        List<CheckBox> AdvancedKeyList => KEYBOARD_ADVANCED_LAYER == 0 ? KeySettingList : KeySettingList_Fn;
    }
}
