// Stand-in for the CEISTORAGEENUMLib COM type library (its interop assembly Interop.CEISTORAGEENUMLib),
// which can't be had here. Only the enums that SasAutomationAPILib names are declared; the library
// refers to no enum value, so none is declared.
namespace CEISTORAGEENUMLib
{
    public enum AnalyzerSpeedEnum { }

    public enum AuthorizationFeaturesEnum { }

    public enum DeviceConfiguartionTypeEnum { }

    public enum ProductTypeEnum { }
}
