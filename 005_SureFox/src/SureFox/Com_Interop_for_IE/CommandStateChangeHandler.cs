/*
 * Declares a delegate for command-state changes that the runtime treats as equivalent to the
 * SHDocVw handler type it names.
 */
#pragma warning disable 1591

using System.Runtime.InteropServices;

[TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler")]
public delegate void CommandStateChangeHandler([In] int command, [In] bool Enable);


#pragma warning restore
