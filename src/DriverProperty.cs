/*
 * Driver property entry point for this driver. It builds the settings controls requested by group
 * name, produces summaries and display names from those controls and resources, and creates the
 * driver's tag-data object. For the machine LAN group it picks an encryption-capable control only
 * when the host program's file version meets a minimum. That version is read once from the running
 * process.
 */
using System;
using System.Text;

using System.Diagnostics;
using System.Reflection;
using System.Resources;

using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.Drivers.CODESYS3
{
    public class DriverProperty : BradeVel.BaseClasses.EditDriver.DriverProperty
    {
        protected const string strDesignersName = "Designer.exe";
        protected const string strDesignersNameDbg = "Designer.Frame.exe";
        protected const string strSupportedVersionOfDesigner = "4.09.250.0";
        protected const string strSubSupportedVersionOfDesigner = "4.0.7734.1597";

        public DriverProperty()
            : base()
        {

        }
        public override IDriverControl NewGUI(uint DriverID, string Group)
        {
            IDriverControl IDriverControl = null;
            // Group names are matched exactly. An unlisted group, an unsupported tag import, or a
            // model that is not a tag PLC type leaves the control null, so the method returns
            // null.
            if (Group == "guiportlan")
            {
                IDriverControl = new PortLANControl();
            }
            else if (Group == "guimachinelan")
            {
                if (SupportTagImport(DriverID) == true)
                {
                    // V2.4.0.0で制御切り替え
                    if (CheckEnableEncrypt() == true)
                    {
                        IDriverControl = new MachineLANControlEnc( this, MyPlcCode );
                    }
                    else
                    {
                        IDriverControl = new MachineLANControl( this, MyPlcCode );
                    }
                }
            }
            else if (Group == "guibitdevice" || Group == "guiworddevice" || Group == "guidsystemdevice" || Group == "guistructuredevice")
            {
                // The model comes from the driver's API table and must convert to a 16-bit
                // integer; it is then passed on as unsigned.
                short Model = System.Convert.ToInt16(DriverAPIs(DriverID)["dev,model"]);
                if (TagManager.IsTagPLCType(GetPlcCode(DriverID), (ushort)Model))
                {
                    IDriverControl = new TagData.Controls.VirtualMode.CODESYS3_TagAddressControl(DriverID);
                }
            }

            // Before returning, each control is given the shared tag manager, this driver's API
            // table and the group name; the casts assume every control built above derives from
            // DriverControl.
            if (IDriverControl == null) return null;
            
            ((BradeVel.BaseClasses.EditDriver.DriverControl)IDriverControl).TagManager = base.TagManager;
            ((BradeVel.BaseClasses.EditDriver.DriverControl)IDriverControl).DriverAPIs = DriverAPIs(DriverID);
            ((BradeVel.BaseClasses.EditDriver.DriverControl)IDriverControl).Group = Group;

            return IDriverControl;
        }
        public override uint InQuiry(uint DriverID, string Key)
        {
            return base.InQuiry(DriverID, Key);
        }
        public override object GetPropertySummary(uint DriverID, string strKey)
        {
            BradeVel.BaseClasses.EditDriver.DriverControl DriverControl = null;

            switch (strKey)
            {
                case "[node,summary]":
                    // A full control is built only to produce its summary; keys other than these
                    // two return null.
                    DriverControl = NewGUI(DriverID, "guimachinelan") as BradeVel.BaseClasses.EditDriver.DriverControl;
                    break;
                case "[lan,summary]":
                    DriverControl = NewGUI(DriverID, "guiportlan") as BradeVel.BaseClasses.EditDriver.DriverControl;
                    break;
            }

            if (DriverControl == null) return null;

            return DriverControl.GetSummary();
        }
        public override object GetPropertyName(uint DriverID)
        {
            // The resource base name is the namespace plus ".String", e.g.
            // BradeVel.Drivers.CODESYS3.String, read from this assembly; a new ResourceManager is
            // created on every call.
            return new ResourceManager(string.Format("{0}.String", this.GetType().Namespace), Assembly.GetExecutingAssembly()).GetString("Name");
        }
        public override object GetPropertyMakerName(uint DriverID)
        {
            return new ResourceManager(string.Format("{0}.String", this.GetType().Namespace), Assembly.GetExecutingAssembly()).GetString("MakerName");
        }

        public override BradeVel.BaseClasses.EditDriver.TagData.DriverTagData NewDriverTagDataHelper()
        {
            return new TagData.CODESYS3_DriverTagData( MyPlcCode, true, this );
        }

        /// <summary>
        /// Static and evaluated once for the type, so it describes the process that loaded this
        /// driver.
        /// </summary>
        static protected FileVersionInfo pProc = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);

        /// <summary>
        /// 暗号化機能を使ってもよいかどうか判定する
        /// </summary>
        protected bool CheckEnableEncrypt()
        {
            Version ver = new Version(pProc.FileVersion);

            if ( pProc.InternalName == strDesignersName)
            {
                Version minVer = new Version(strSupportedVersionOfDesigner);
                if ( ver >= minVer )
                {
                    return true;
                }
            }
            else
            {
                Version minVer = new Version(strSubSupportedVersionOfDesigner);
                if (ver >= minVer)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
