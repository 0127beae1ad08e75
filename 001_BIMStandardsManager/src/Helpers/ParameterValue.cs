/*
 * Captures one Revit parameter as a snapshot for the picker. Its name, location, data kind, value
 * text, formatted text, read-only flag and ParameterType are all read once in the constructor.
 * Apart from ElementType, which callers set afterwards, later model changes do not show. A
 * non-empty internal name marks the value as built-in, and the constructor then parses that name
 * back into a BuiltInParameter and passes it, with the parameter type, to
 * ParameterHelper.AddToDict. The display properties turn stored fields into user text through
 * LabelUtils, OurResManager and CommonResources.
 */
using System;
using Autodesk.Revit.DB;
using OurResManager;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Helpers
{
    public class ParameterValue
    {
        public enum ParamLocationEnum
        {
            Instance,
            Type
        }

        public enum ParamDataTypeEnum
        {
            Text,
            Integer,
            Number,
            Element
        }

        public enum DefinitionEnum
        {
            BuiltIn,
            Other
        }

        private ParameterType _paramType;
        public ParameterType ParamType
        {
            get
            {
                return _paramType;
            }
        }

        /// <summary>
        /// Integer id of the parameter, kept so that NameDisplay can cast it to BuiltInParameter
        /// and look up a label.
        /// </summary>
        private int mParamID;

        private string _internalName;
        public string InternalName
        {
            get
            {
                return _internalName;
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Prefers the label that LabelUtils gives for mParamID cast to BuiltInParameter; when that
        /// label is empty, or the lookup throws, the definition name is used instead.
        /// </summary>
        public string NameDisplay
        {
            get
            {
                try
                {
                    string tempName = LabelUtils.GetLabelFor((BuiltInParameter)mParamID);
                    if (string.IsNullOrEmpty(tempName))
                    {
                        return _name;
                    }
                    else
                    {
                        return tempName;
                    }
                }
                catch
                {
                    return _name;
                }
            }
        }

        private ParamLocationEnum _location;
        public ParamLocationEnum Location
        {
            get
            {
                return _location;
            }
        }

        public string LocationDisplay
        {
            get
            {
                // The enum name, Instance or Type, is the key handed to OurResManager along with
                // "ModelReview" to get a localized string.
                return OurResManager.OurResManager.ReadEnumLocalizableString<ParamLocationEnum>(_location.ToString(), "ModelReview");
            }
        }

        private ParamDataTypeEnum _dataType;
        public ParamDataTypeEnum DataType
        {
            get
            {
                return _dataType;
            }
        }

        private DefinitionEnum _definition;
        public DefinitionEnum Definition
        {
            get
            {
                return _definition;
            }
        }

        private string _textValue;
        public string TextValue
        {
            get
            {
                return _textValue;
            }
        }

        private string _asValueText;
        public string AsValueText
        {
            get
            {
                return _asValueText;
            }
        }

        private string _elementType;
        public string ElementType
        {
            get
            {
                return _elementType;
            }
            set
            {
                _elementType = value;
            }
        }

        /// <summary>
        /// Holds bool.ToString() of Parameter.IsReadOnly, that is "True" or "False", as text rather
        /// than as a bool.
        /// </summary>
        private string _isReadOnly;
        public string IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
        }

        public string IsReadOnlyDisplay
        {
            get
            {
                // Lower-casing lets the "True" from bool.ToString() match; any other text maps to
                // String_False.
                if (_isReadOnly.ToLower() == "true")
                    return CommonResources.String_True;
                return CommonResources.String_False;
            }
        }

        public ParameterValue(Parameter p, string internalName, ParamLocationEnum location)
        {

            mParamID = p.Id.IntegerValue;
            _internalName = internalName;

            _name = p.Definition.Name;
            _location = location;
            _dataType = getDataType(p);
            // getValuesFromElement passes an empty internalName for parameters that are found only
            // in e.Parameters, and those become Other.
            if (internalName != string.Empty)
            {
                _definition = DefinitionEnum.BuiltIn;
            }
            else
            {
                _definition = DefinitionEnum.Other;
            }
            _textValue = getValue(p);
            // _textValue holds the raw stored value (a Double, for example, in Revit internal
            // units turned into text), while AsValueString gives Revit's formatted display text.
            _asValueText = p.AsValueString();
            _isReadOnly = p.IsReadOnly.ToString();
            _paramType = p.Definition.ParameterType;

            if (_definition == DefinitionEnum.BuiltIn)
            {
                // Enum.Parse needs internalName to be a BuiltInParameter name, which holds when it
                // came from bip.ToString(); any other non-empty string throws here.
                BuiltInParameter bip = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), internalName);

                /// Add built-in parameter and its type to dictionary
                ParameterHelper.AddToDict(bip, _paramType);
            }

        }

        /// <summary>
        /// Maps storage type to the picker's data kind: Double becomes Number, ElementId becomes
        /// Element, Integer becomes Integer, and String or any other storage type becomes Text.
        /// </summary>
        private ParamDataTypeEnum getDataType(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Double:
                    return ParamDataTypeEnum.Number;
                case StorageType.ElementId:
                    return ParamDataTypeEnum.Element;
                case StorageType.Integer:
                    return ParamDataTypeEnum.Integer;
                default:
                    return ParamDataTypeEnum.Text;
            }
        }

        /// <summary>
        /// Returns the raw value as text; Double and Integer use current-culture ToString, so 2.5
        /// may appear as "2,5" under some locales.
        /// </summary>
        private string getValue(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Double:
                    return p.AsDouble().ToString();
                case StorageType.Integer:
                    return p.AsInteger().ToString();
                case StorageType.ElementId:
                    ElementId elementId = p.AsElementId();
                    // An id above zero is looked up in the session's current model document, and
                    // that element's name is returned; the invalid id -1 and any other
                    // non-positive id give CheckResources.String_None.
                    if (elementId.IntegerValue > 0)
                    {
                        Element element = SessionManager.GetInstance().CurrentModel.GetRevitDoc().GetElement(elementId);
                        return element.Name;
                    }
                    
                    return CheckResources.String_None;
                default:
                    return p.AsString();
            }
        }
    }
}
