// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the import log, the host's import texts and error codes, the XML reader and the progress
// counter used while a tag file is imported.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    /// <summary>Log lines and counts of one kind of data.</summary>
    public class LogList
    {
        public enum LogKind
        {
            Info,
            Warning,
            Alarm,
            Error
        }

        public readonly List<string> Lines = new List<string>();
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
    }

    public class ImportLog
    {
        public enum WorkKind
        {
            Import,
            Analyze
        }

        public enum DataKind
        {
            Datatype,
            Scope,
            Tag,
            ScopeInfos
        }

        private readonly Dictionary<DataKind, LogList> _Lists = new Dictionary<DataKind, LogList>();

        public ImportLog(WorkKind kind, string filePath)
        {
            Kind = kind;
            FilePath = filePath;
            foreach (DataKind dataKind in Enum.GetValues(typeof(DataKind))) _Lists[dataKind] = new LogList();
        }

        public WorkKind Kind { get; private set; }
        public string FilePath { get; private set; }
        /// <summary>0, or the code of the error that stopped the work (see TagDef.GetErrorString).</summary>
        public uint FatalError { get; set; }

        public LogList this[DataKind kind]
        {
            get { return _Lists[kind]; }
        }

        public void AddLog(DataKind kind, LogList.LogKind logKind, string name, string msg)
        {
            _Lists[kind].Lines.Add(string.Format("{0}\t{1}\t{2}\t{3}", logKind, kind, name, msg));
        }

        public void AddLog(DataKind kind, LogList.LogKind logKind, string name, uint code)
        {
            AddLog(kind, logKind, name, TagDef.GetErrorString(code, ""));
        }

        public void AddLogWithResource(DataKind kind, LogList.LogKind logKind, string name, string resKey)
        {
            AddLog(kind, logKind, name, TagDef.GetString(resKey));
        }

        /// <summary>The whole log as text, one line each.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("{0}: {1}", Kind, FilePath).AppendLine();
            if (FatalError != 0) text.AppendLine(TagDef.GetErrorString(FatalError, ""));
            foreach (KeyValuePair<DataKind, LogList> pair in _Lists)
            {
                text.AppendFormat("{0}: {1} succeeded, {2} failed", pair.Key, pair.Value.SuccessCount, pair.Value.ErrorCount).AppendLine();
                foreach (string line in pair.Value.Lines) text.AppendLine(line);
            }
            return text.ToString();
        }
    }

    /// <summary>The host's import texts and error codes.</summary>
    public static class TagDef
    {
        public enum UINT_ERROR_CODE : uint
        {
            ERR_NONE = 0,
            ERR_FILE_READ = 4,
            ERR_FILE_EXTENSION = 5,
            ERR_FILE_FORMAT = 6,
            ERR_FILE_SETTING = 7
        }

        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            { "IMPORT_FILTER_MODEL", "Common tag format (*.csv)|*.csv" },
            { "XML_INFO_IMPORT_SUCCESS", "Imported." },
            { "XML_INFO_SKIP_EXIST", "Already exists; skipped." },
            { "MSG_OUT_PUT_LOG_IMPORT", "The import log was written." },
            { "MSG_ERROR_OUT_PUT_LOG", "The import log could not be written to {0}." },
        };

        private static readonly Dictionary<uint, string> Errors = new Dictionary<uint, string>
        {
            { 4, "The file could not be read." },
            { 5, "The file extension is not supported." },
            { 6, "The file format is not supported." },
            { 7, "The file does not match the settings." },
            { 8, "The name is already used." },
            { 9, "The name is invalid." },
            { 11, "The name is too long." },
            { 25, "The array dimension is invalid." },
            { 27, "The structure must have 1 to 65535 members." },
            { 28, "The member name is already used." },
            { 29, "The member name is invalid." },
            { 30, "The data type information is invalid." },
            { 32, "The data type is unknown." },
            { 33, "The scope of the tag is invalid." },
        };

        public static string GetString(string key)
        {
            string text;
            return Strings.TryGetValue(key, out text) ? text : key;
        }

        public static string GetErrorString(uint code, string extra)
        {
            string text;
            if (!Errors.TryGetValue(code, out text)) text = string.Format("Error {0}.", code);
            return string.IsNullOrEmpty(extra) ? text : text + " " + extra;
        }

        public static uint GetErrorCodeFromErrorException(Exception ex)
        {
            if (ex is XmlException) return (uint)UINT_ERROR_CODE.ERR_FILE_FORMAT;
            return (uint)UINT_ERROR_CODE.ERR_FILE_READ;
        }
    }

    /// <summary>An XML reader over a tag file that yields no whitespace nodes.</summary>
    public class XmlTagDataReader : XmlTextReader
    {
        public XmlTagDataReader(string path)
            : base(path)
        {
            WhitespaceHandling = WhitespaceHandling.None;
        }

        /// <summary>Moves to the next element; false at the end.</summary>
        public bool GetNextElement()
        {
            while (Read())
            {
                if (NodeType == XmlNodeType.Element) return true;
            }
            return false;
        }

        /// <summary>Moves to the end tag of that name at this level; false at the end.</summary>
        public bool FindEndElement(string name)
        {
            int depth = 0;
            do
            {
                if (string.Compare(Name, name, true) != 0) continue;
                if (NodeType == XmlNodeType.Element && !IsEmptyElement) depth++;
                else if (NodeType == XmlNodeType.EndElement && depth-- == 0) return true;
            } while (Read());
            return false;
        }
    }

    public interface ICounterOwner
    {
        Counter Counter { get; }
    }

    /// <summary>Progress of a long piece of work.</summary>
    public class Counter
    {
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }
        public int Value { get; private set; }

        public void Initialize(int min, int max)
        {
            Minimum = min;
            Maximum = max;
            Value = min;
        }

        public void Increment()
        {
            Value++;
        }
    }

    public class ImportFileInfo
    {
        public ImportFileInfo(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }

    /// <summary>Driver information that an export of the host's own format carries.</summary>
    public class ExportDriverInfo
    {
    }
}
