// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the driver entry point, the settings store and the tag store that the host hands to a driver.
using System;
using System.Collections;
using System.Collections.Generic;

namespace BradeVel.BaseClasses.EditDriver
{
    public interface IDriverControl
    {
    }

    public interface IDriverAPIs
    {
        object this[string key] { get; set; }
    }

    public interface IDriverProperty
    {
        TagData.DriverTagData NewDriverTagDataHelper();
    }

    /// <summary>
    /// The host's driver settings store: keys such as "[node],NodeAddr" with string values, and
    /// the host's defaults for this driver.
    /// </summary>
    public class DriverSettings : IDriverAPIs
    {
        public readonly SortedDictionary<string, object> Values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        public readonly SortedDictionary<string, object> Defaults = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public object this[string key]
        {
            get
            {
                // A device's model is the model of the node it belongs to, as the node panel saved it.
                object value;
                if (key == "dev,model" && !Values.ContainsKey(key)) key = "[node],model";
                return Values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                // A number written in place of a model string is the panel's notice that the
                // model stays and its tag data changed: the host keeps the model it has.
                if (key.EndsWith(",model", StringComparison.Ordinal) && !(value is string) && Values.ContainsKey(key)) return;
                Values[key] = value;
            }
        }

        /// <summary>Puts every key of the section (for example "[node],") back to its default.</summary>
        public void ResetToDefaults(string section)
        {
            foreach (string key in new List<string>(Values.Keys))
            {
                if (key.StartsWith(section, StringComparison.Ordinal)) Values.Remove(key);
            }
            foreach (KeyValuePair<string, object> pair in Defaults)
            {
                if (pair.Key.StartsWith(section, StringComparison.Ordinal)) Values[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>
    /// The host's tag store: the saved tag data bytes of each PLC code.
    /// </summary>
    public class TagManager
    {
        public readonly Dictionary<uint, byte[]> TagData = new Dictionary<uint, byte[]>();

        public byte[] GetTagData(uint plcCode)
        {
            byte[] data;
            return TagData.TryGetValue(plcCode, out data) ? data : new byte[0];
        }

        public void SetTagData(uint plcCode, byte[] data)
        {
            TagData[plcCode] = data;
        }

        /// <summary>True when the model names a tag file saved for the PLC code.</summary>
        public bool IsTagPLCType(uint plcCode, ushort model)
        {
            byte[] data = GetTagData(plcCode);
            if (data.Length == 0) return false;
            TagData.DriverTagData tagData = new TagData.DriverTagData(plcCode, true, (IDriverProperty)null);
            tagData.Load(ref data, 0, (uint)data.Length);
            return tagData.GetTagFile(model) != null;
        }
    }

    public class DriverProperty : IDriverProperty
    {
        private readonly Dictionary<uint, IDriverAPIs> _DriverAPIs = new Dictionary<uint, IDriverAPIs>();
        private TagManager _TagManager = new TagManager();
        private uint _DriverID;

        public DriverProperty()
        {
        }

        /// <summary>
        /// Called by the host after it loads the driver: the settings store of the driver ID and
        /// the tag store. The stand-in host uses the driver ID as the PLC code.
        /// </summary>
        public void Connect(uint DriverID, IDriverAPIs DriverAPIs, TagManager TagManager)
        {
            _DriverID = DriverID;
            _DriverAPIs[DriverID] = DriverAPIs;
            _TagManager = TagManager;
        }

        public virtual IDriverControl NewGUI(uint DriverID, string Group)
        {
            return null;
        }

        public virtual uint InQuiry(uint DriverID, string Key)
        {
            return 0;
        }

        public virtual object GetPropertySummary(uint DriverID, string strKey)
        {
            return null;
        }

        public virtual object GetPropertyName(uint DriverID)
        {
            return null;
        }

        public virtual object GetPropertyMakerName(uint DriverID)
        {
            return null;
        }

        public virtual TagData.DriverTagData NewDriverTagDataHelper()
        {
            return new TagData.DriverTagData(MyPlcCode, true, this);
        }

        protected bool SupportTagImport(uint DriverID)
        {
            return true;
        }

        protected uint MyPlcCode
        {
            get { return _DriverID; }
        }

        protected uint GetPlcCode(uint DriverID)
        {
            return DriverID;
        }

        protected IDriverAPIs DriverAPIs(uint DriverID)
        {
            IDriverAPIs api;
            return _DriverAPIs.TryGetValue(DriverID, out api) ? api : null;
        }

        protected TagManager TagManager
        {
            get { return _TagManager; }
        }
    }

    public class AddressInformation
    {
        public string AddressName;
        public ushort Model;
    }

    /// <summary>The addresses of a PLC that the project uses, handed to the tag selector.</summary>
    public class UsingTagInfomation
    {
        public readonly TagData.DriverTagData DriverTagData;
        public readonly string PlcName;
        public readonly AddressInformation[] Informations;

        public UsingTagInfomation(TagData.DriverTagData dtd, string plcName, AddressInformation[] infos)
        {
            DriverTagData = dtd;
            PlcName = plcName;
            Informations = infos ?? new AddressInformation[0];
        }
    }

    /// <summary>Models of the tag files added in this session of the designer.</summary>
    public static class TagDataChageStatus
    {
        public static readonly ArrayList AddedModels = new ArrayList();

        public static void AddNewAddedData(ushort model)
        {
            if (!AddedModels.Contains(model)) AddedModels.Add(model);
        }
    }
}
