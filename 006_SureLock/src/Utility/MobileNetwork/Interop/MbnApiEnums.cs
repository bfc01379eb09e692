/*
 * COM interop enumerations whose integer values must match the native mobile broadband API, so
 * that casts between native integers and these types keep their meaning. Each enum carries a Guid
 * and a TypeIdentifier that shares one scope but has its own full name. Together they let the
 * runtime treat the enum as equivalent to an embedded type with the same identifiers in another
 * assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace MbnApi {
	[Guid("D11BD29D-BDCD-11DC-A8A8-001321F1405F")]
	[TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_PIN_STATE")]
	public enum MBN_PIN_STATE {
		/// <summary>
		/// Values run from 0 to 2. Casting any other native integer gives an unnamed value rather
		/// than an exception, so a switch on it needs a default branch.
		/// </summary>
		MBN_PIN_STATE_NONE                                     = 0x0,
		MBN_PIN_STATE_ENTER                                    = 0x1,
		MBN_PIN_STATE_UNBLOCK                                  = 0x2,
	}
	
	[Guid("DCBBBAB6-6005-4BBB-AAEE-338E368AF6FA")]
	[TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_PIN_TYPE")]
	public enum MBN_PIN_TYPE {
		/// <summary>
		/// Values run without gaps from 0x0 to 0xA. Inserting or renumbering a member would shift
		/// how every later member maps to its native value.
		/// </summary>
		MBN_PIN_TYPE_NONE                                      = 0x0,
		MBN_PIN_TYPE_CUSTOM                                    = 0x1,
		MBN_PIN_TYPE_PIN1                                      = 0x2,
		MBN_PIN_TYPE_PIN2                                      = 0x3,
		MBN_PIN_TYPE_DEVICE_SIM_PIN                            = 0x4,
		MBN_PIN_TYPE_DEVICE_FIRST_SIM_PIN                      = 0x5,
		MBN_PIN_TYPE_NETWORK_PIN                               = 0x6,
		MBN_PIN_TYPE_NETWORK_SUBSET_PIN                        = 0x7,
		MBN_PIN_TYPE_SVC_PROVIDER_PIN                          = 0x8,
		MBN_PIN_TYPE_CORPORATE_PIN                             = 0x9,
		MBN_PIN_TYPE_SUBSIDY_LOCK                              = 0xA,
	}

	[Guid("532A3FE4-BDE6-11DC-A8A8-001321F1405F")]
	[TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_RADIO")]
	public enum MBN_RADIO {
		MBN_RADIO_OFF                                          = 0x0,
		MBN_RADIO_ON                                           = 0x1,
	}
	
	[Guid("DCBBBAB6-6003-4BBB-AAEE-338E368AF6FA")]
	[TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_READY_STATE")]
	public enum MBN_READY_STATE {
		MBN_READY_STATE_OFF                                    = 0x0,
		MBN_READY_STATE_INITIALIZED                            = 0x1,
		MBN_READY_STATE_SIM_NOT_INSERTED                       = 0x2,
		MBN_READY_STATE_BAD_SIM                                = 0x3,
		MBN_READY_STATE_FAILURE                                = 0x4,
		MBN_READY_STATE_NOT_ACTIVATED                          = 0x5,
		MBN_READY_STATE_DEVICE_LOCKED                          = 0x6,
		MBN_READY_STATE_DEVICE_BLOCKED                         = 0x7,
	}
}
