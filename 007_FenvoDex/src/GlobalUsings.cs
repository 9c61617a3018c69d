// The framework's sub-namespaces, named by their last part in this project's code
// (e.g. TestListObj.TestNode inside namespace FenvoDex).
global using DebugConsole = AppFrameWork.DebugConsole;
global using EventPanelObj = AppFrameWork.EventPanelObj;
global using PVTModuleObj = AppFrameWork.PVTModuleObj;
global using ReportModuleObj = AppFrameWork.ReportModuleObj;
global using TestListObj = AppFrameWork.TestListObj;
