// Stand-in for the host's API (Revit): database enumerations with the host's numeric values.

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Ceilings = -2000038,
        OST_GenericModel = -2000151,
        OST_Materials = -2000700,
        OST_PlanHighlightRegion = -2000950, // unsure of the host's number
        OST_MechanicalEquipmentSet = -2001142, // unsure of the host's number
        OST_StructuralFoundation = -2001300,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_DuctCurves = -2008000,
        OST_DuctAccessory = -2008016,
        OST_FlexDuctCurves = -2008020,
        OST_PipeCurves = -2008044,
        OST_PipeInsulations = -2008122,
        OST_DuctInsulations = -2008123,
        OST_CableTray = -2008130,
        OST_Conduit = -2008132,
        OST_AnalyticalLinks = -2009657, // unsure of the host's number
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        WALL_BASE_OFFSET = -1001108,
        FAMILY_HEIGHT_PARAM = -1001300,
        GENERIC_HEIGHT = -1001300,
        FAMILY_WIDTH_PARAM = -1001301,
        GENERIC_WIDTH = -1001301,
        FAMILY_ROUGH_HEIGHT_PARAM = -1001304,
        FAMILY_ROUGH_WIDTH_PARAM = -1001305,
        INSTANCE_ELEVATION_PARAM = -1001360,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1001364,
        WALL_STRUCTURAL_SIGNIFICANT = -1001596,
        ROOF_ATTR_THICKNESS_PARAM = -1001601,
        SYMBOL_ID_PARAM = -1002000,
        SYMBOL_NAME_PARAM = -1002001,
        SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM = -1002003,
        ELEM_TYPE_PARAM = -1002050,
        ELEM_FAMILY_PARAM = -1002051,
        ELEM_FAMILY_AND_TYPE_PARAM = -1002052,
        OMNICLASS_DESCRIPTION = -1002503,
        DATUM_ELEVATION_PARAM = -1007001, // unsure of the host's number
        MULTILANGUAGE_PARAM = -1010301, // unsure of the host's number
        IFC_GUID = -1019000,
        RBS_START_OFFSET_PARAM = -1114002,
        RBS_CURVE_WIDTH_PARAM = -1114101,
        RBS_CURVE_HEIGHT_PARAM = -1114102,
        RBS_ELEM_LENGTH_PARAM = -1114130, // unsure of the host's number
        RBS_OFFSET_PARAM = -1114132,
        RBS_CURVE_SLOPE_PARAM = -1114134, // unsure of the host's number
        RBS_CALCULATED_SIZE = -1114240,
        RBS_DUCT_TOP_ELEVATION = -1140239,
        RBS_DUCT_BOTTOM_ELEVATION = -1140240,
        RBS_DUCT_CENTERLINE_ELEVATION = -1140241, // unsure of the host's number
        RBS_DUCT_OFFSET_PARAM = -1140242, // unsure of the host's number
        RBS_PIPE_FLEX_HEIGHT_PARAM = -1140280, // unsure of the host's number
        RBS_PIPE_FLEX_OUTSIDE_DIAM_PARAM = -1140281, // unsure of the host's number
        RBS_PIPE_FLEX_THICKNESS_PARAM = -1140282, // unsure of the host's number
        RBS_PIPING_SYSTEM_TYPE_PARAM = -1140317, // unsure of the host's number
        RBS_SYSTEM_NAME_PARAM = -1140324, // unsure of the host's number
        RBS_SYSTEM_CLASSIFICATION_PARAM = -1140325, // unsure of the host's number
        RBS_DUCT_SYSTEM_TYPE_PARAM = -1140326, // unsure of the host's number
        RBS_OPENING_HEIGHT_PARAM = -1150501, // unsure of the host's number
        RBS_OPENING_WIDTH_PARAM = -1150502, // unsure of the host's number
        RBS_OPENING_SLOT_SYSTEM_CABLETRAY_CONDUIT_PARAM = -1150503, // unsure of the host's number
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_IDENTITY_DATA = -5000100,
        PG_GEOMETRY = -5000101,
        PG_CONSTRUCTION = -5000103,
        PG_GRAPHICS = -5000104,
        PG_MATERIALS = -5000105,
        PG_ELECTRICAL = -5000110,
        PG_PLUMBING = -5000111,
        PG_STRUCTURAL = -5000112,
        PG_MECHANICAL = -5000113,
        PG_PHASING = -5000114,
        PG_CONSTRAINTS = -5000119,
        PG_TEXT = -5000123,
        PG_ELECTRICAL_LIGHTING = -5000124,
        PG_ELECTRICAL_LOADS = -5000125,
        PG_MECHANICAL_LOADS = -5000126,
        PG_MECHANICAL_AIRFLOW = -5000127,
        PG_STRUCTURAL_ANALYSIS = -5000128,
        PG_ENERGY_ANALYSIS = -5000129,
        PG_AELECTRICAL = -5000130,
        PG_IFC = -5000131,
        PG_REBAR_SYSTEM_LAYERS = -5000143,
        PG_REBAR_ARRAY = -5000144,
        PG_ANALYTICAL_MODEL = -5000145,
        PG_FIRE_PROTECTION = -5000148,
        PG_TITLE = -5000149,
        PG_GREEN_BUILDING = -5000157,
        PG_LIGHT_PHOTOMETRICS = -5000159,
        PG_SLAB_SHAPE_EDIT = -5000160,
        PG_ANALYSIS_RESULTS = -5000161,
        PG_ADSK_MODEL_PROPERTIES = -5000165,
        PG_GENERAL = -5000173,
        PG_ELECTRICAL_CIRCUITING = -5000174,
        PG_DATA = -5000175,
        PG_VISIBILITY = -5000186,
        PG_OVERALL_LEGEND = -5000187,
        PG_ANALYTICAL_ALIGNMENT = -5000191,
        PG_SEGMENTS_FITTINGS = -5000205,
    }

    public enum ConnectorProfileType
    {
        Invalid = -1,
        Round = 0,
        Rectangular = 1,
        Oval = 2,
    }

    public enum DisplayUnit
    {
        METRIC = 0,
        IMPERIAL = 1,
    }

    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2,
        DUT_METERS = 0,
        DUT_CENTIMETERS = 1,
        DUT_MILLIMETERS = 2,
        DUT_DECIMAL_FEET = 3,
        DUT_FEET_FRACTIONAL_INCHES = 4,
        DUT_FRACTIONAL_INCHES = 5,
        DUT_DECIMAL_INCHES = 6,
        DUT_ACRES = 7,
        DUT_HECTARES = 8,
        DUT_METERS_CENTIMETERS = 9,
        DUT_CUBIC_YARDS = 10,
        DUT_SQUARE_FEET = 11,
        DUT_SQUARE_METERS = 12,
        DUT_CUBIC_FEET = 13,
        DUT_CUBIC_METERS = 14,
        DUT_DECIMAL_DEGREES = 15,
        DUT_DEGREES_AND_MINUTES = 16,
        DUT_GENERAL = 17,
        DUT_FIXED = 18,
        DUT_PERCENTAGE = 19,
        DUT_SQUARE_INCHES = 20,
        DUT_SQUARE_CENTIMETERS = 21,
        DUT_SQUARE_MILLIMETERS = 22,
        DUT_CUBIC_INCHES = 23,
        DUT_CUBIC_CENTIMETERS = 24,
        DUT_CUBIC_MILLIMETERS = 25,
        DUT_LITERS = 26,
        DUT_GALLONS_US = 27,
        DUT_KILOGRAMS_PER_CUBIC_METER = 28,
        DUT_POUNDS_MASS_PER_CUBIC_FOOT = 29,
        DUT_POUNDS_MASS_PER_CUBIC_INCH = 30,
        DUT_BRITISH_THERMAL_UNITS = 31,
        DUT_CALORIES = 32,
        DUT_KILOCALORIES = 33,
        DUT_JOULES = 34,
        DUT_KILOWATT_HOURS = 35,
        DUT_THERMS = 36,
        DUT_INCHES_OF_WATER_PER_100FT = 37,
        DUT_PASCALS_PER_METER = 38,
        DUT_WATTS = 39,
        DUT_KILOWATTS = 40,
        DUT_BRITISH_THERMAL_UNITS_PER_SECOND = 41,
        DUT_BRITISH_THERMAL_UNITS_PER_HOUR = 42,
        DUT_CALORIES_PER_SECOND = 43,
        DUT_KILOCALORIES_PER_SECOND = 44,
        DUT_WATTS_PER_SQUARE_FOOT = 45,
        DUT_WATTS_PER_SQUARE_METER = 46,
        DUT_INCHES_OF_WATER = 47,
        DUT_PASCALS = 48,
        DUT_KILOPASCALS = 49,
        DUT_MEGAPASCALS = 50,
        DUT_POUNDS_FORCE_PER_SQUARE_INCH = 51,
        DUT_INCHES_OF_MERCURY = 52,
        DUT_MILLIMETERS_OF_MERCURY = 53,
        DUT_ATMOSPHERES = 54,
        DUT_BARS = 55,
        DUT_FAHRENHEIT = 56,
        DUT_CELSIUS = 57,
        DUT_KELVIN = 58,
        DUT_RANKINE = 59,
        DUT_FEET_PER_MINUTE = 60,
        DUT_METERS_PER_SECOND = 61,
        DUT_CENTIMETERS_PER_MINUTE = 62,
        DUT_CUBIC_FEET_PER_MINUTE = 63,
        DUT_LITERS_PER_SECOND = 64,
        DUT_CUBIC_METERS_PER_SECOND = 65,
        DUT_CUBIC_METERS_PER_HOUR = 66,
        DUT_GALLONS_US_PER_MINUTE = 67,
        DUT_GALLONS_US_PER_HOUR = 68,
        DUT_AMPERES = 69,
        DUT_KILOAMPERES = 70,
        DUT_MILLIAMPERES = 71,
        DUT_VOLTS = 72,
        DUT_KILOVOLTS = 73,
        DUT_MILLIVOLTS = 74,
        DUT_HERTZ = 75,
        DUT_CYCLES_PER_SECOND = 76,
        DUT_LUX = 77,
        DUT_FOOTCANDLES = 78,
        DUT_FOOTLAMBERTS = 79,
        DUT_CANDELAS_PER_SQUARE_METER = 80,
        DUT_CANDELAS = 81,
        DUT_CANDLEPOWER = 82,
        DUT_LUMENS = 83,
        DUT_VOLT_AMPERES = 84,
        DUT_KILOVOLT_AMPERES = 85,
        DUT_HORSEPOWER = 86,
        DUT_NEWTONS = 87,
        DUT_DECANEWTONS = 88,
        DUT_KILONEWTONS = 89,
        DUT_MEGANEWTONS = 90,
        DUT_KIPS = 91,
        DUT_KILOGRAMS_FORCE = 92,
        DUT_TONNES_FORCE = 93,
        DUT_POUNDS_FORCE = 94,
        DUT_NEWTONS_PER_METER = 95,
        DUT_DECANEWTONS_PER_METER = 96,
        DUT_KILONEWTONS_PER_METER = 97,
        DUT_MEGANEWTONS_PER_METER = 98,
        DUT_KIPS_PER_FOOT = 99,
        DUT_KILOGRAMS_FORCE_PER_METER = 100,
        DUT_TONNES_FORCE_PER_METER = 101,
        DUT_POUNDS_FORCE_PER_FOOT = 102,
        DUT_NEWTONS_PER_SQUARE_METER = 103,
        DUT_DECANEWTONS_PER_SQUARE_METER = 104,
        DUT_KILONEWTONS_PER_SQUARE_METER = 105,
        DUT_MEGANEWTONS_PER_SQUARE_METER = 106,
        DUT_KIPS_PER_SQUARE_FOOT = 107,
        DUT_KILOGRAMS_FORCE_PER_SQUARE_METER = 108,
        DUT_TONNES_FORCE_PER_SQUARE_METER = 109,
        DUT_POUNDS_FORCE_PER_SQUARE_FOOT = 110,
        DUT_NEWTON_METERS = 111,
        DUT_DECANEWTON_METERS = 112,
        DUT_KILONEWTON_METERS = 113,
        DUT_MEGANEWTON_METERS = 114,
        DUT_KIP_FEET = 115,
        DUT_KILOGRAM_FORCE_METERS = 116,
        DUT_TONNE_FORCE_METERS = 117,
        DUT_POUND_FORCE_FEET = 118,
        DUT_METERS_PER_KILONEWTON = 119,
        DUT_FEET_PER_KIP = 120,
        DUT_SQUARE_METERS_PER_KILONEWTON = 121,
        DUT_SQUARE_FEET_PER_KIP = 122,
        DUT_CUBIC_METERS_PER_KILONEWTON = 123,
        DUT_CUBIC_FEET_PER_KIP = 124,
        DUT_INV_KILONEWTONS = 125,
        DUT_INV_KIPS = 126,
        DUT_FEET_OF_WATER_PER_100FT = 127,
        DUT_FEET_OF_WATER = 128,
        DUT_PASCAL_SECONDS = 129,
        DUT_POUNDS_MASS_PER_FOOT_SECOND = 130,
        DUT_CENTIPOISES = 131,
        DUT_FEET_PER_SECOND = 132,
        DUT_KIPS_PER_SQUARE_INCH = 133,
        DUT_KILONEWTONS_PER_CUBIC_METER = 134,
        DUT_POUNDS_FORCE_PER_CUBIC_FOOT = 135,
        DUT_KIPS_PER_CUBIC_INCH = 136,
        DUT_INV_FAHRENHEIT = 137,
        DUT_INV_CELSIUS = 138,
        DUT_NEWTON_METERS_PER_METER = 139,
        DUT_DECANEWTON_METERS_PER_METER = 140,
        DUT_KILONEWTON_METERS_PER_METER = 141,
        DUT_MEGANEWTON_METERS_PER_METER = 142,
        DUT_KIP_FEET_PER_FOOT = 143,
        DUT_KILOGRAM_FORCE_METERS_PER_METER = 144,
        DUT_TONNE_FORCE_METERS_PER_METER = 145,
        DUT_POUND_FORCE_FEET_PER_FOOT = 146,
        DUT_POUNDS_MASS_PER_FOOT_HOUR = 147,
        DUT_KIPS_PER_INCH = 148,
        DUT_KIPS_PER_CUBIC_FOOT = 149,
        DUT_KIP_FEET_PER_DEGREE = 150,
        DUT_KILONEWTON_METERS_PER_DEGREE = 151,
        DUT_KIP_FEET_PER_DEGREE_PER_FOOT = 152,
        DUT_KILONEWTON_METERS_PER_DEGREE_PER_METER = 153,
        DUT_WATTS_PER_SQUARE_METER_KELVIN = 154,
        DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT = 155,
        DUT_CUBIC_FEET_PER_MINUTE_SQUARE_FOOT = 156,
        DUT_LITERS_PER_SECOND_SQUARE_METER = 157,
        DUT_RATIO_10 = 158,
        DUT_RATIO_12 = 159,
        DUT_SLOPE_DEGREES = 160,
        DUT_RISE_OVER_INCHES = 161,
        DUT_RISE_OVER_FOOT = 162,
        DUT_RISE_OVER_MMS = 163,
        DUT_WATTS_PER_CUBIC_FOOT = 164,
        DUT_WATTS_PER_CUBIC_METER = 165,
        DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT = 166,
        DUT_BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT = 167,
        DUT_TON_OF_REFRIGERATION = 168,
        DUT_CUBIC_FEET_PER_MINUTE_CUBIC_FOOT = 169,
        DUT_LITERS_PER_SECOND_CUBIC_METER = 170,
        DUT_CUBIC_FEET_PER_MINUTE_TON_OF_REFRIGERATION = 171,
        DUT_LITERS_PER_SECOND_KILOWATTS = 172,
        DUT_SQUARE_FEET_PER_TON_OF_REFRIGERATION = 173,
        DUT_SQUARE_METERS_PER_KILOWATTS = 174,
        DUT_CURRENCY = 175,
        DUT_LUMENS_PER_WATT = 176,
        DUT_SQUARE_FEET_PER_THOUSAND_BRITISH_THERMAL_UNITS_PER_HOUR = 177,
        DUT_KILONEWTONS_PER_SQUARE_CENTIMETER = 178,
        DUT_NEWTONS_PER_SQUARE_MILLIMETER = 179,
        DUT_KILONEWTONS_PER_SQUARE_MILLIMETER = 180,
        DUT_RISE_OVER_120_INCHES = 181,
        DUT_1_RATIO = 182,
        DUT_RISE_OVER_10_FEET = 183,
    }

    public enum ExportRange
    {
        CurrentView = 0,
    }

    public enum FailureProcessingResult
    {
        Continue = 0,
        ProceedWithCommit = 1,
        ProceedWithRollBack = 3,
    }

    public enum FailureResolutionType
    {
        Invalid = -1,
        Default = 0,
    }

    public enum FailureSeverity
    {
        None = 0,
        Warning = 1,
        Error = 2,
        DocumentCorruption = 3,
    }

    public enum ImageFileType
    {
        JPEGLossless = 1,
        PNG = 4,
    }

    public enum ImageResolution
    {
        DPI_72 = 0,
    }

    public enum ParameterType
    {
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
        LoadClassification = 18,
        HVACDensity = 107,
        HVACEnergy = 108,
        HVACFriction = 109,
        HVACPower = 110,
        HVACPowerDensity = 111,
        HVACPressure = 112,
        HVACTemperature = 113,
        HVACVelocity = 114,
        HVACAirflow = 115,
        HVACDuctSize = 116,
        HVACCrossSection = 117,
        HVACHeatGain = 118,
        ElectricalCurrent = 119,
        ElectricalPotential = 120,
        ElectricalFrequency = 121,
        ElectricalIlluminance = 122,
        ElectricalLuminousFlux = 123,
        ElectricalPower = 124,
        HVACRoughness = 125,
        ElectricalApparentPower = 134,
        ElectricalPowerDensity = 135,
        PipingDensity = 136,
        PipingFlow = 137,
        PipingFriction = 138,
        PipingPressure = 139,
        PipingTemperature = 140,
        PipingVelocity = 141,
        PipingViscosity = 142,
        PipeSize = 143,
        PipingRoughness = 144,
        Stress = 145,
        UnitWeight = 146,
        ThermalExpansion = 147,
        LinearMoment = 148,
        ForcePerLength = 150,
        ForceLengthPerAngle = 151,
        LinearForcePerLength = 152,
        LinearForceLengthPerAngle = 153,
        AreaForcePerLength = 154,
        PipingVolume = 155,
        HVACViscosity = 156,
        HVACCoefficientOfHeatTransfer = 157,
        HVACAirflowDensity = 158,
        Slope = 159,
        HVACCoolingLoad = 160,
        HVACCoolingLoadDividedByArea = 161,
        HVACCoolingLoadDividedByVolume = 162,
        HVACHeatingLoad = 163,
        HVACHeatingLoadDividedByArea = 164,
        HVACHeatingLoadDividedByVolume = 165,
        HVACAirflowDividedByVolume = 166,
        HVACAirflowDividedByCoolingLoad = 167,
        HVACAreaDividedByCoolingLoad = 168,
        WireSize = 169,
        HVACSlope = 170,
        PipingSlope = 171,
        Currency = 172,
        ElectricalEfficacy = 173,
        ElectricalWattage = 174,
        ColorTemperature = 175,
        ElectricalLuminousIntensity = 177,
        ElectricalLuminance = 178,
        HVACAreaDividedByHeatingLoad = 179,
        HVACFactor = 180,
        ElectricalTemperature = 181,
        ElectricalCableTraySize = 182,
        ElectricalConduitSize = 183,
        ReinforcementVolume = 184,
        ReinforcementLength = 185,
        ElectricalDemandFactor = 186,
        HVACThermalConductivity = 217,
    }

    public enum ScheduleSortOrder
    {
        Ascending = 0,
    }

    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4,
    }

    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
        Pending = 4,
        Error = 5,
        Proceed = 6,
    }

    public enum UnitGroup
    {
        Common = 0,
        Structural = 1,
        HVAC = 2,
        Electrical = 3,
        Piping = 4,
    }

    public enum UnitType
    {
        UT_Undefined = -2,
        UT_Custom = -1,
        UT_Length = 0,
        UT_Area = 1,
        UT_Volume = 2,
        UT_Angle = 3,
        UT_Number = 4,
        UT_SheetLength = 5,
        UT_SiteAngle = 6,
        UT_HVAC_Density = 7,
        UT_HVAC_Energy = 8,
        UT_HVAC_Friction = 9,
        UT_HVAC_Power = 10,
        UT_HVAC_Power_Density = 11,
        UT_HVAC_Pressure = 12,
        UT_HVAC_Temperature = 13,
        UT_HVAC_Velocity = 14,
        UT_HVAC_Airflow = 15,
        UT_HVAC_DuctSize = 16,
        UT_HVAC_CrossSection = 17,
        UT_HVAC_HeatGain = 18,
        UT_Electrical_Current = 19,
        UT_Electrical_Potential = 20,
        UT_Electrical_Frequency = 21,
        UT_Electrical_Illuminance = 22,
        UT_Electrical_Luminous_Flux = 23,
        UT_Electrical_Power = 24,
        UT_HVAC_Roughness = 25,
        UT_Force = 26,
        UT_LinearForce = 27,
        UT_AreaForce = 28,
        UT_Moment = 29,
        UT_ForceScale = 30,
        UT_LinearForceScale = 31,
        UT_AreaForceScale = 32,
        UT_MomentScale = 33,
        UT_Electrical_Apparent_Power = 34,
        UT_Electrical_Power_Density = 35,
        UT_Piping_Density = 36,
        UT_Piping_Flow = 37,
        UT_Piping_Friction = 38,
        UT_Piping_Pressure = 39,
        UT_Piping_Temperature = 40,
        UT_Piping_Velocity = 41,
        UT_Piping_Viscosity = 42,
        UT_PipeSize = 43,
        UT_Piping_Roughness = 44,
        UT_Stress = 45,
        UT_UnitWeight = 46,
        UT_TemperalExp = 47, // unsure of the host's number
        UT_LinearMoment = 48,
        UT_LinearMomentScale = 49,
        UT_ForcePerLength = 50,
        UT_ForceLengthPerAngle = 51,
        UT_LinearForcePerLength = 52,
        UT_LinearForceLengthPerAngle = 53,
        UT_AreaForcePerLength = 54,
        UT_Piping_Volume = 55,
        UT_HVAC_Viscosity = 56,
        UT_HVAC_CoefficientOfHeatTransfer = 57,
        UT_HVAC_Airflow_Density = 58,
        UT_Slope = 59,
        UT_HVAC_Cooling_Load = 60,
        UT_HVAC_Cooling_Load_Divided_By_Area = 61,
        UT_HVAC_Cooling_Load_Divided_By_Volume = 62,
        UT_HVAC_Heating_Load = 63,
        UT_HVAC_Heating_Load_Divided_By_Area = 64,
        UT_HVAC_Heating_Load_Divided_By_Volume = 65,
        UT_HVAC_Airflow_Divided_By_Volume = 66,
        UT_HVAC_Airflow_Divided_By_Cooling_Load = 67,
        UT_HVAC_Area_Divided_By_Cooling_Load = 68,
        UT_WireSize = 69,
        UT_HVAC_Slope = 70,
        UT_Piping_Slope = 71,
        UT_Currency = 72,
        UT_Electrical_Efficacy = 73,
        UT_Electrical_Wattage = 74,
        UT_Color_Temperature = 75,
        UT_DecSheetLength = 76,
        UT_Electrical_Luminous_Intensity = 77,
        UT_Electrical_Luminance = 78,
        UT_HVAC_Area_Divided_By_Heating_Load = 79,
        UT_HVAC_Factor = 80,
        UT_Electrical_Temperature = 81,
        UT_Electrical_CableTraySize = 82,
        UT_Electrical_ConduitSize = 83,
        UT_Reinforcement_Volume = 84,
        UT_Reinforcement_Length = 85,
        UT_Electrical_Demand_Factor = 86,
        UT_HVAC_DuctInsulationThickness = 87,
        UT_HVAC_DuctLiningThickness = 88,
        UT_PipeInsulationThickness = 89,
        UT_HVAC_ThermalConductivity = 117,
    }

    public enum ViewDetailLevel
    {
        Fine = 3,
    }

    public enum WallKind
    {
        Curtain = 1,
    }

    public enum ZoomFitType
    {
        FitToPage = 0,
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        UndefinedSystemType = 0,
        SupplyHydronic = 7,
        ReturnHydronic = 8,
        Sanitary = 16,
        Vent = 17,
        DomesticHotWater = 19,
        DomesticColdWater = 20,
        OtherPipe = 22,
        FireProtectWet = 23,
        FireProtectDry = 24,
        FireProtectPreaction = 25,
        FireProtectOther = 26,
        Fitting = 28,
        Global = 29,
    }
}

namespace Autodesk.Revit.DB.Structure.StructuralSections
{
    public enum StructuralSectionShape
    {
        NotDefined = -1,
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0,
    }
}
