// The framework's sub-namespaces, named by their last part in this project's code
// (e.g. TestListObj.TestNode inside namespace IxraTra.AppPanel).
global using DebugConsole = AppFrameWork.DebugConsole;
global using PVTModuleObj = AppFrameWork.PVTModuleObj;
global using ReportModuleObj = AppFrameWork.ReportModuleObj;
global using TestConditionsObj = AppFrameWork.TestConditionsObj;
global using TestEquipmentObj = AppFrameWork.TestEquipmentObj;
global using TestListObj = AppFrameWork.TestListObj;
