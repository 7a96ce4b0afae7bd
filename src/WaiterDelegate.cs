/*
 * Declares a parameterless callback for energy changes.
 */
using LogicBattleTool;

public delegate void WaiterEnergyChangeDelegate();     //蓝量改变的回调
