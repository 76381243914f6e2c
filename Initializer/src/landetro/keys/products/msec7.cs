/*
 * Per-product constants: each class pairs a static productid with a flags enum of single-bit
 * masks, and some classes add an edition enum. The ids run from 0 to 34, one per class, and every
 * flags enum puts evaluation at bit 0 (value 1). Masks combine with bitwise OR and are tested with
 * AND. The same name can sit on different bits in different products, so a value has to be read
 * with the enum of the product it belongs to.
 */
namespace landetro.keys.products
{
	public class msec7
	{
		/// <summary>
		/// This is a plain public static field rather than a const or readonly value, so any
		/// assignment changes the id that every later reader of msec7.productid sees.
		/// </summary>
		public static int productid = 0;

		public enum flags
		{
			/// <summary>
			/// Bits 0 to 8 are named here; a value of 1 | 8 = 9 means evaluation plus
			/// avupdatecontract.
			/// </summary>
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
		};
	}

	/// <summary>
	/// These are the same nine bit names and positions as in msec7; only productid differs.
	/// </summary>
	public class msec7gway
	{
		public static int productid = 1;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
		};
	}

	public class dsec5
	{
		public static int productid = 2;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
		};
	}

	public class mess7
	{
		public static int productid = 3;

		public enum flags
		{
			/// <summary>
			/// There are only two bits, so a value of 3 sets both evaluation and freeversion_nfr.
			/// </summary>
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1)
		};
	}

	public class mess8
	{
		public static int productid = 4;

		public enum flags
		{
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1),
		};
	}

	public class msec8
	{
		public static int productid = 5;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
			/// <summary>
			/// msec8 keeps bits 0 to 8 as in msec7 and adds bits 9 to 12, so a mask with every bit
			/// set is 8191.
			/// </summary>
			gfieng_sed = (1 << 9),
			gfieng_trojan = (1 << 10),
			aveng_kaspersky = (1 << 11),
			aveng_secondaryver = (1 << 12),
		};
	}

	public class msec8gway
	{
		public static int productid = 6;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
			gfieng_sed = (1 << 9),
			gfieng_trojan = (1 << 10),
			aveng_kaspersky = (1 << 11),
			aveng_secondaryver = (1 << 12)
		};
	}

	/// <summary>
	/// fmk_exch, fmk_netw and fm12 share these six bit positions.
	/// </summary>
	public class fmk_exch
	{
		public static int productid = 7;

		public enum flags
		{
			evaluation = (1 << 0),
			ocrmodule = (1 << 1),
			footertext = (1 << 2),
			textapi = (1 << 3),
			hpds = (1 << 4),
			sap = (1 << 5),
		};
	}

	public class fmk_netw
	{
		public static int productid = 8;

		public enum flags
		{
			evaluation = (1 << 0),
			ocrmodule = (1 << 1),
			footertext = (1 << 2),
			textapi = (1 << 3),
			hpds = (1 << 4),
			sap = (1 << 5),
		};
	}

	public class dsec6
	{
		public static int productid = 9;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avevaluation = (1 << 2),
			avupdatecontract = (1 << 3),
			aveng_norman = (1 << 4),
			aveng_bitdefender = (1 << 5),
			aveng_mcafee = (1 << 6),
			gfieng_emailexploit = (1 << 7),
			gfieng_emailthreat = (1 << 8),
			gfieng_sed = (1 << 9),
			gfieng_trojan = (1 << 10),
			aveng_kaspersky = (1 << 11)
		};
	}

	public class mess9
	{
		public static int productid = 10;

		public enum flags
		{
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1)
		};
	}

	public class lanselm5
	{
		public static int productid = 11;

		public enum flags
		{
			evaluation = (1 << 0),
			enterpriseconnector = (1 << 1)
		};
	}

	public class lnss5
	{
		public static int productid = 12;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class netsrvmon5
	{
		public static int productid = 13;

		public enum flags
		{
			evaluation = (1 << 0),
			serviceedition = (1 << 1),
			sitelicense = (1 << 2)
		};
	}

	public class mess10
	{
		public static int productid = 14;

		public enum flags
		{
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1),
			oneyearantispam = (1 << 2),
			antispamcontract = (1 << 3)
		};
	}

	public class lrmc2
	{
		public static int productid = 15;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class fm12
	{
		public static int productid = 16;

		public enum flags
		{
			evaluation = (1 << 0),
			ocrmodule = (1 << 1),
			footertext = (1 << 2),
			textapi = (1 << 3),
			hpds = (1 << 4),
			sap = (1 << 5),
		};
	}

	public class webmon3
	{
		public static int productid = 17;

		public enum flags
		{
			evaluation = (1 << 0),
			webcatdb = (1 << 1),
			/// <summary>
			/// webmon3 leaves bits 2 to 6 and 10 to 11 unnamed. Here webcatdb is 2, this member is
			/// 128, avupdatecontract is 256, aveng_bitdefender is 512 and aveng_kaspersky is 4096.
			/// </summary>
			oneyearfreeavupdates = (1 << 7),
			avupdatecontract = (1 << 8),
			aveng_bitdefender = (1 << 9),
			aveng_kaspersky = (1 << 12)
		};
	}

	public class lws2
	{
		public static int productid = 18;

		/// <summary>
		/// Edition values are plain ordinals, not powers of two, so they are not meant to be ORed:
		/// consultant | enterprise would be 3, which names nothing. lws2, nsm6, lnss6, lnss7 and
		/// nsm7 all use the order 0, 1, 2.
		/// </summary>
		public enum edition
		{
			professional = 0,
			consultant = 1,
			enterprise = 2
		};

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class nsm6
	{
		public static int productid = 19;

		public enum edition
		{
			professional = 0,
			consultant = 1,
			enterprise = 2
		};

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class mailarch2
	{
		public static int productid = 20;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class lnss6
	{
		public static int productid = 21;

		public enum edition
		{
			professional = 0,
			consultant = 1,
			enterprise = 2
		};

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class mess11
	{
		public static int productid = 22;

		public enum flags
		{
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1),
			oneyearantispam = (1 << 2),
			antispamcontract = (1 << 3)
		};
	}

	public class msec9
	{
		public static int productid = 23;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			/// <summary>
			/// msec9 and msec10 compact the layout. Here avupdatecontract is bit 2 (value 4), which
			/// in msec8 is avevaluation, and aveng_kaspersky moves from bit 11 to bit 6.
			/// </summary>
			avupdatecontract = (1 << 2),
			aveng_norman = (1 << 3),
			aveng_bitdefender = (1 << 4),
			aveng_mcafee = (1 << 5),
			aveng_kaspersky = (1 << 6)
		};
	}

	public class mailarch3
	{
		public static int productid = 24;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class mess12
	{
		public static int productid = 25;

		public enum flags
		{
			evaluation = (1 << 0),
			freeversion_nfr = (1 << 1),
			oneyearantispam = (1 << 2),
			antispamcontract = (1 << 3)
		};
	}

	public class lnss7
	{
		public static int productid = 26;

		public enum edition
		{
			professional = 0,
			consultant = 1,
			enterprise = 2
		};

		public enum flags
		{
			evaluation = (1 << 0),
			/// <summary>
			/// Bit 1 is unnamed here, so evaluation | reporter is 1 | 4 = 5.
			/// </summary>
			reporter = (1 << 2)
		};
	}

	public class nsm7
	{
		public static int productid = 27;

		public enum edition
		{
			professional = 0,
			consultant = 1,
			enterprise = 2
		};

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class eps3
	{
		public static int productid = 28;

		public enum edition
		{
			/// <summary>
			/// eps3 reverses the usual numbering: enterprise is 0 and consultant is 1, unlike the
			/// editions above where enterprise is 2.
			/// </summary>
			enterprise = 0,
			consultant = 1
		};

		public enum flags
		{
			evaluation = (1 << 0),
			reporter = (1 << 1)
		};
	}

	public class msec10
	{
		public static int productid = 29;

		public enum flags
		{
			evaluation = (1 << 0),
			oneyearfreeavupdates = (1 << 1),
			avupdatecontract = (1 << 2),
			aveng_norman = (1 << 3),
			aveng_bitdefender = (1 << 4),
			aveng_mcafee = (1 << 5),
			aveng_kaspersky = (1 << 6),
			aveng_avg = (1 << 7),
			/// <summary>
			/// Bits 8 to 11 are unnamed; avgspecialoffer is 4096 and freeavg is 8192.
			/// </summary>
			avgspecialoffer = (1 << 12),
			freeavg = (1 << 13)
		};
	}

	/// <summary>
	/// The four fm_bt classes define only the evaluation bit and differ just in productid, 30 to
	/// 33.
	/// </summary>
	public class fm_bt_400
	{
		public static int productid = 30;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class fm_bt_410
	{
		public static int productid = 31;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class fm_bt_411
	{
		public static int productid = 32;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class fm_bt_500
	{
		public static int productid = 33;

		public enum flags
		{
			evaluation = (1 << 0)
		};
	}

	public class logmon7
	{
		public static int productid = 34;

		public enum flags
		{
            evaluation = (1 << 0),
            entconn = (1 << 1),
            evt_activity_track = (1 << 2),
            evt_logs = (1 << 3),
            evt_logs_archiving = (1 << 4),
            w3c_logs = (1 << 5),
            w3c_logs_archiving = (1 << 6),
            syslog_logs = (1 << 7),
            syslog_logs_archiving = (1 << 8),
            /// <summary>
            /// reportpack1 sits well above the other logmon7 bits, at 1 &lt;&lt; 17 = 131072,
            /// leaving bits 9 to 16 unnamed.
            /// </summary>
            reportpack1 = ( 1 << 17)
        };
    }
}
