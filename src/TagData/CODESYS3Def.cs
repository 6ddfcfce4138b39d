/*
 * Holds the fixed names and values used to read a CODESYS symbol configuration XML file, together
 * with string lookup and name validation helpers. The constants cover element and attribute names,
 * access values, base type markers, the attribute names listed per node kind, and the access bit
 * flags. Every text lookup goes through a ResourceManager built on each call over the
 * "TagDataString" resources in this namespace. Error codes turn into resource keys, and any code
 * without its own key falls back to a generic message. IsValidIECNames checks a name's byte
 * length, underscores, first character and allowed characters, and the rules differ by name kind
 * and by the Unicode flag.
 */
using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    public class CODESYS3Def
    {
        #region XML Stuff
        /// <summary>
        /// Element names of the symbol configuration XML, from the root element down to the per-tag
        /// node element.
        /// </summary>
        public const string CODESYS_SYMBOL_ROOT_ELEMENT = "symbolconfiguration";
        public const string CODESYS_SYMBOL_VERSION = "version";
        public const string CODESYS_SYMBOL_ROOT_HEADER = "header";
        public const string CODESYS_SYMBOL_ROOT_DATATYPE = "typelist";
        public const string CODESYS_SYMBOL_ROOT_TAG = "nodelist";
        public const string CODESYS_SYMBOL_DATATYPE_SIMPLE = "typesimple";
        public const string CODESYS_SYMBOL_DATATYPE_UDEF = "typeuserdef";
        public const string CODESYS_SYMBOL_DATATYPE_ARRAY = "typearray";
        public const string CODESYS_SYMBOL_DT_UDEF_ELEMENT = "userdefelement";
        public const string CODESYS_SYMBOL_DT_ARRAY_DIM = "arraydim";
        public const string CODESYS_SYMBOL_TAG_TAGSCOPE = "node";

        /// <summary>
        /// This is static readonly rather than const, so other assemblies read the value at run
        /// time instead of compiling it into their own code.
        /// </summary>
        public static readonly string CODESYS3_TAG_FILE_EXTENSION = ".xml";

        // Attributes
        public const string CODESYS_ATTRIBUTE_IECNAME = "iecname";
        public const string CODESYS_ATTRIBUTE_NAME = "name";
        public const string CODESYS_ATTRIBUTE_TYPE = "type";
        public const string CODESYS_ATTRIBUTE_TYPECLASS = "typeclass";
        public const string CODESYS_ATTRIBUTE_BASETYPE = "basetype";
        public const string CODESYS_ATTRIBUTE_ACESS = "access";
        public const string CODESYS_ATTRIBUTE_SIZE = "size";
        public const string CODESYS_ATTRIBUTE_SWAPSIZE = "swapsize";
        public const string CODESYS_ATTRIBUTE_MAXRANGE = "maxrange";
        public const string CODESYS_ATTRIBUTE_MINRANGE = "minrange";
        public const string CODESYS_ATTRIBUTE_ALIASEDTYPE = "aliasedtype";
        public const string CODESYS_ATTRIBUTE_POUCLASS = "pouclass";
        public const string CODESYS_ATTRIBUTE_UNION = "UNION";

        // Values
        public const string CODESYS_ATTRIBUTE_ACCESS_BOTH = "readwrite";
        public const string CODESYS_ATTRIBUTE_ACCESS_READ = "read";
        public const string CODESYS_ATTRIBUTE_ACCESS_WRITE = "write";
        public const string CODESYS_ATTRIBUTE_ACCESS_NONE = "no";

        //Base Types
        static public string CODESYS_DATATYPE_BIT = "Bit";
        static public string CODESYS_DATATYPE_STRING = "STRING";
        static public string CODESYS_DATATYPE_WSTRING = "WSTRING";
        static public string CODESYS_DATATYPE_REFERENCE = "Reference";
        static public string CODESYS_DATATYPE_ENUM = "Enum";
        static public string CODESYS_DATATYPE_ENUM_STRING_1 = "Enum0";
        static public string CODESYS_DATATYPE_T_BIT_X = "T_BIT_X_";
        static public string CODESYS_DATATYPE_POINTER_BASE = "POINTER_TO_";
        static public string CODESYS_DATATYPE_REF_BASE = "_REF";

        // Comment
        public const string CODESYS_TAG_COMMENT = "comment";
        #endregion

        /// <summary>
        /// Attribute names listed per node kind: simple and array types share name, typeclass and
        /// iecname, and then differ in size versus basetype.
        /// </summary>
        static public string[] ATTRIBUTES_FOR_SIMPLE = { "name", "typeclass", "iecname", "size" };
        static public string[] ATTRIBUTES_FOR_ARRAY = { "name", "typeclass", "iecname", "basetype" };
        static public string[] ATTRIBUTES_FOR_UDEF = { "name", "typeclass", "iecname" };
        static public string[] ATTRIBUTES_FOR_UDEFMEMBERS = { "type", "iecname" };
        static public string[] ATTRIBUTES_FOR_TAGS = { "name", "type" };


        /// <summary>
        /// The access flags use the top two bits of the value: read-only 0x40 and write-only 0x80
        /// together give 0xC0 for no access, and read-write sets neither bit.
        /// </summary>
        public const ushort CODESYS3_TAG_ACCESS_BOTH = 0;
        public const ushort CODESYS3_TAG_ACCESS_READONLY = 0x40;
        public const ushort CODESYS3_TAG_ACCESS_WRITEONLY = 0x80;
        public const ushort CODESYS3_TAG_ACCESS_NONE = 0xC0;

        static public char CODESYS_CHAR_UNDERSCORE = '_';
        static public char CODESYS_CHAR_SPACE = ' ';
        static public char CODESYS_CHAR_CAP_T = 'T';
        static public char CODESYS_CHAR_BRACKET_OPEN = '(';
        static public char CODESYS_CHAR_BRACKET_CLOSE = ')';
        static public string CODESYS_STRING_DOTDOT = "..";
        static public char CODESYS_CHAR_HASH = '#';
        public const char CODESYS_CHAR_DOLLAR = '$';

        #region Type Conversion
        /// <summary>
        /// A new manager is created on every call with the base name
        /// "BradeVel.Drivers.CODESYS3.TagData.TagDataString", searched in the assembly that
        /// contains this class.
        /// </summary>
        static public ResourceManager GetResourceMgr()
        {
            return new ResourceManager(string.Format("{0}.TagDataString", typeof(CODESYS3Def).Namespace), Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// ResourceManager.GetString returns null for a key it does not know, and throws
        /// MissingManifestResourceException if the resource set itself cannot be found.
        /// </summary>
        static public string GetString(string name)
        {
            return GetResourceMgr().GetString(name);
        }
        #endregion

        #region Error Message Maintenance
        /// <summary>
        /// Values run in order from 0, so ERR_ATTRIBUTES_MISSING is 1, ERR_SCOPE_INFORMATION is 13
        /// and ERR_MAX_ID is 14.
        /// </summary>
        public enum UINT_ERROR_CODE : uint
        {
            ERR_NONE = 0,
            ERR_ATTRIBUTES_MISSING,
            ERR_PARSE_EXCEPTION,
            ERR_DT_SIZE_INVALID,
            ERR_DT_BIT2BOOL,
            ERR_DT_UNKNOWN,
            ERR_DT_STRING_MAX,
            ERR_DT_SUBRANGE_INVALID,
            ERR_DT_BASE_UNKNOWN,
            ERR_DT_STRUCT_EMPTY,
            ERR_DT_IGNORED_MEMBER,
            ERR_DT_RECURSIVE_PTR,
            ERR_DT_ENUM_CONVERT,
            ERR_SCOPE_INFORMATION,
            ERR_MAX_ID,
        };

        /// <summary>
        /// Each mapped key is "MSG_ERROR_" followed by the code name without "ERR_". ERR_NONE,
        /// ERR_MAX_ID and any out-of-range value keep the generic key.
        /// </summary>
        static public string GetErrorMessage(UINT_ERROR_CODE ErrorCode)
        {
            string key = "MSG_ERROR_GENERIC";

            switch (ErrorCode) {
                case UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING:
                    key = "MSG_ERROR_ATTRIBUTES_MISSING"; break;
                case UINT_ERROR_CODE.ERR_PARSE_EXCEPTION:
                    key = "MSG_ERROR_PARSE_EXCEPTION"; break;
                case UINT_ERROR_CODE.ERR_DT_SIZE_INVALID:
                    key = "MSG_ERROR_DT_SIZE_INVALID"; break;
                case UINT_ERROR_CODE.ERR_DT_BIT2BOOL:
                    key = "MSG_ERROR_DT_BIT2BOOL"; break;
                case UINT_ERROR_CODE.ERR_DT_UNKNOWN:
                    key = "MSG_ERROR_DT_UNKNOWN"; break;
                case UINT_ERROR_CODE.ERR_DT_STRING_MAX:
                    key = "MSG_ERROR_DT_STRING_MAX"; break;
                case UINT_ERROR_CODE.ERR_DT_SUBRANGE_INVALID:
                    key = "MSG_ERROR_DT_SUBRANGE_INVALID"; break;
                case UINT_ERROR_CODE.ERR_DT_BASE_UNKNOWN:
                    key = "MSG_ERROR_DT_BASE_UNKNOWN"; break;
                case UINT_ERROR_CODE.ERR_DT_STRUCT_EMPTY:
                    key = "MSG_ERROR_DT_STRUCT_EMPTY"; break;
                case UINT_ERROR_CODE.ERR_SCOPE_INFORMATION:
                    key = "MSG_ERROR_SCOPE_INFORMATION"; break;
                case UINT_ERROR_CODE.ERR_DT_IGNORED_MEMBER:
                    key = "MSG_ERROR_DT_IGNORED_MEMBER"; break;
                case UINT_ERROR_CODE.ERR_DT_RECURSIVE_PTR:
                    key = "MSG_ERROR_DT_RECURSIVE_PTR"; break;
                case UINT_ERROR_CODE.ERR_DT_ENUM_CONVERT:
                    key = "MSG_ERROR_DT_ENUM_CONVERT"; break;
            }

            return GetResourceMgr().GetString(key);
        }

        /// <summary>
        /// The cast does not check the range, so an input of 99 becomes an unnamed enum value and
        /// gets the generic message.
        /// </summary>
        static public string GetErrorMessage(uint ErrorCode)
        {
            return GetErrorMessage((UINT_ERROR_CODE)ErrorCode);
        }

        /// <summary>
        /// Selects which rules IsValidIECNames applies: only data type names may contain "__", and
        /// only scope names may contain '$'.
        /// </summary>
        public enum TagNameTypes
        {
            NAME_TAG,
            NAME_DATATYPE,
            NAME_SCOPE
        };

        static public bool IsValidIECNames(string strName, int MaxNameLength, TagNameTypes Type, bool IsUseUnicodeString)
        {
            if (strName == null)
                return false;

            if (strName.Length == 0)
                return false;

            // Check for longer strings
            if (System.Text.Encoding.UTF8.GetBytes(strName).Length > MaxNameLength)
                return false;

            // For example, "a__b" passes as a data type name but fails as a tag or scope name.
            if (Type != TagNameTypes.NAME_DATATYPE) {
                // Check for double underscore within name
                if (strName.Contains("__"))
                    return false;
            }

            char[] charArray = strName.ToCharArray();

            // Check for first letter
            if (Char.IsDigit(charArray[0]))
                return false;

            // Check letters of iecname
            foreach (char c in charArray) {
                // The '$' check comes before the other checks so that scope names pass on it,
                // whatever the Unicode flag is.
                if (Type == TagNameTypes.NAME_SCOPE && c == CODESYS_CHAR_DOLLAR)
                    continue;  // Scope names may contain $
                // sbyte.MaxValue is 127, so without the Unicode flag any non-ASCII character makes
                // the name invalid.
                if (!IsUseUnicodeString && (c > sbyte.MaxValue))
                    return false;
                // Char.IsLetterOrDigit also accepts non-ASCII letters, so with the Unicode flag a
                // name like "Größe" passes.
                if (!Char.IsLetterOrDigit(c) && c != CODESYS_CHAR_UNDERSCORE)
                    return false;
            }

            return true;
        }
        #endregion
    }
}
