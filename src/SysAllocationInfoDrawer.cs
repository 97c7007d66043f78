/*
 * Declares empty MonoBehaviour classes: a base drawer type, six drawers derived from it, and a
 * standalone debug profile component, all without members.
 */
using UnityEngine;
public class A_SysProfileDrawer : MonoBehaviour { }
public class SysAllocationInfoDrawer : A_SysProfileDrawer { }
public class SysBattleInfoDrawer : A_SysProfileDrawer { }
public class SysDebugProfile : MonoBehaviour { }
public class SysDeviceInfoDrawer : A_SysProfileDrawer { }
public class SysFPSDrawer : A_SysProfileDrawer { }
public class SysGeneratedPopUpInfoDrawer : A_SysProfileDrawer { }
public class SysSystemInfoDrawer : A_SysProfileDrawer { }
