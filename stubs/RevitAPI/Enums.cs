// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// The enumerations. Member names are the ones the project code writes; where the code writes a raw
// number, the member it means keeps that number. All other values are this stand-in's own.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_ModelGroups = -2000095,     // CategoryHelper: (BuiltInCategory)(-2000095), "Model Group"
        OST_Profiles = -2003000,        // CategoryHelper: (BuiltInCategory)(-2003000), "Profiles"
        OST_Areas = -2001001,
        OST_Ceilings = -2001002,
        OST_Columns = -2001003,
        OST_DetailComponents = -2001004,
        OST_Roofs = -2001005,
        OST_Rooms = -2001006,
        OST_RvtLinks = -2001007,
        OST_SectionBox = -2001008,
        OST_Sheets = -2001009,
        OST_StructuralColumns = -2001010,
        OST_Viewers = -2001011,
        // categories a model file needs for its elements
        OST_Walls = -2001020,
        OST_Doors = -2001021,
        OST_Windows = -2001022,
        OST_Floors = -2001023,
        OST_Furniture = -2001024,
        OST_GenericModel = -2001025,
        OST_Levels = -2001026,
        OST_Views = -2001027,
        OST_TextNotes = -2001028,
        OST_Materials = -2001029,
        OST_MEPSpaces = -2001030,
        OST_RoomTags = -2001031,
        OST_Lines = -2001032,
        OST_Phases = -2001033,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        SYMBOL_NAME_PARAM = -1002001,       // Command.cs: "// -1002001"
        ALL_MODEL_TYPE_COMMENTS = -1010103, // the default (BuiltInParameter)(-1010103) of the parameter checks
        ALL_MODEL_DESCRIPTION = -1010108,   // FamilyParameterRequirements' default (BuiltInParameter)(-1010108), a type text parameter
        ELEM_TYPE_PARAM = -1006210,         // ElementParameterRequirements: (BuiltInParameter)(-1006210), the element's type
        FAMILY_BASE_LEVEL_OFFSET_PARAM = -1100001,
        FAMILY_BASE_LEVEL_PARAM = -1100002,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1100003,
        FAMILY_TOP_LEVEL_PARAM = -1100004,
        IFC_LINK_FILE_NAME = -1100005,
        ROOM_AREA_SCHEME_ID = -1100006,
        ROOM_HEIGHT = -1100007,
        ROOM_NAME = -1100008,
        ROOM_NUMBER = -1100009,
        ROOM_PHASE = -1100010,
        ROOM_UPPER_LEVEL = -1100011,
        ROOM_UPPER_OFFSET = -1100012,
        SPACE_ASSOC_ROOM_NAME = -1100013,
        SPACE_ASSOC_ROOM_NUMBER = -1100014,
        VIEW_PHASE = -1100015,
        WALL_ATTR_ROOM_BOUNDING = -1100016,
        PHASE_DEMOLISHED = -1100017,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_IDENTITY_DATA = -5000100,        // FamilyParameterRequirements' default (BuiltInParameterGroup)(-5000100)
        PG_DATA = -5000200,
        PG_DIMENSIONS = -5000300,
    }

    public enum ParameterType
    {
        // FamilyParameterRequirements maps the numbers 107..125, 134..148, 150..175, 177..180 to
        // Double storage; the named members below lie outside those numbers.
        Invalid = 0,
        Text = 1,
        Integer = 2,
        Number = 3,
        Length = 4,
        Area = 5,
        Volume = 6,
        Angle = 7,
        URL = 8,
        Material = 9,
        YesNo = 10,
        Force = 11,
        LinearForce = 12,
        AreaForce = 13,
        Moment = 14,
        NumberOfPoles = 15,
        FixtureUnit = 16,
        FamilyType = 17,
        Currency = 18,
        HVACTemperature = 120,
    }

    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    public enum UnitType { UT_Length = 0, UT_Area = 1, UT_Volume = 2, UT_Angle = 3, UT_HVAC_Temperature = 4, UT_Currency = 5 }

    public enum DisplayUnitType
    {
        DUT_METERS = 0,
        DUT_DECIMAL_FEET = 1,
        DUT_SQUARE_METERS = 2,
        DUT_SQUARE_FEET = 3,
        DUT_CUBIC_METERS = 4,
        DUT_CUBIC_FEET = 5,
        DUT_DECIMAL_DEGREES = 6,
        DUT_CELSIUS = 7,
        DUT_FAHRENHEIT = 8,
    }

    public enum UnitGroup { Common = 0, UG_Length = 1, UG_Angle = 2 }

    public enum DisplayUnit { METRIC = 0, IMPERIAL = 1 }

    public enum ViewType
    {
        Undefined = 0, FloorPlan, CeilingPlan, Elevation, Section, ThreeD, DrawingSheet, Schedule, Legend, DraftingView, AreaPlan, EngineeringPlan,
    }

    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    public enum SetComparisonResult { Disjoint = 0, Overlap = 1, Subset = 2, Superset = 3, Equal = 4 }

    public enum SpatialElementBoundaryLocation { Finish = 0, Center = 1, CoreBoundary = 2, CoreCenter = 3 }

    public enum SpatialElementType { Room = 0, Space = 1, Area = 2 }

    public enum FamilyElementVisibilityType { Model = 0, ViewSpecific = 1 }

    public enum CurveElementType { Invalid = 0, ModelCurve = 1, DetailCurve = 2, SymbolicCurve = 3, SpaceSeparation = 4, CurveByPoints = 5 }

    public enum TransactionStatus { Uninitialized = 0, Started = 1, Committed = 2, RolledBack = 3 }
}

namespace Autodesk.Revit.DB.Analysis
{
    public enum gbXMLBuildingType { Unspecified = 0, Office = 1 }
}

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Manual = 0 }
    public enum TransactionMode { Manual = 0 }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded = 0, Failed = 1, Cancelled = 2 }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element = 0 }
}
