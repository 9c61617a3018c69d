// Aliases for AppFrameWork's sub-namespaces, which the code names as TestEquipmentObj.X,
// ReportModuleObj.X, ... (using AppFrameWork; imports its types, not its namespaces).
global using TestEquipmentObj = AppFrameWork.TestEquipmentObj;
global using ReportModuleObj = AppFrameWork.ReportModuleObj;
global using DebugConsole = AppFrameWork.DebugConsole;
global using TestImplementation = AppFrameWork.TestImplementation;
global using RunTestObj = AppFrameWork.RunTestObj;
