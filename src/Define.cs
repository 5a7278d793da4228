/*
 * Shared constants: the eOrg, eSTORY and eCAUSE enums, single-bit game option flags, and two file
 * naming strings.
 */
using UnityEngine;

public class Define
{
	public enum eOrg {
		eOrg_2000,
		eOrg_Pano,
		eOrg_8200,
		eOrg_Mu2000,
		eOrg_T50000,
		eOrg_T200,
		eOrg_DRC,
		eOrg_H9000,
		eOrg_4050,
		eOrg_7011,
		eOrg_E233,
		eOrg_2800,
		eOrg_9000,
		eOrg_21XX,
		eOrg_JR2000,
		eOrg_Rapit,
		eOrg_Arban21000R,
		eOrg_800,
		eOrg_7001,
		eOrg_K8000,
		eOrg_8008,
		eOrg_2199,
		eOrg_223,
		eOrg_2300,
		eOrg_86,
		eOrg_Deki,
		eOrg_Kei80,
		eOrg_Yuri,
		
		/// <summary>
		/// eOrg_SelMax equals the number of entries above it, 28 (eOrg_2000 = 0 through eOrg_Yuri =
		/// 27). eOrg_s300 shares that value, so a loop bounded by eOrg_SelMax leaves eOrg_s300 out.
		/// </summary>
		eOrg_SelMax,
		
		eOrg_s300=eOrg_SelMax,
	}
	
	public enum eSTORY {			// E4 の物語
		eSTORY_LS_8200 = 0,			//       8200 + DRC + E4050 車両で走る
		eSTORY_LS_PLUS,				// WWW 8200 + ＰＡ１５車両で走る
		eSTORY_LS_UV,				// LS  8200 + ＵＶ３０車両で走る
		eSTORY_LS_800,				//		8200
		eSTORY_LS_7001,				// 	    8200

		eSTORY_BS_8000,				//		8200
		eSTORY_BS_8200_UV,			//				BS	 8200 + UV
		eSTORY_BS_8008,				// 		8200	8008
		eSTORY_BS_2199,				// 		8200  	8008	2199 
		eSTORY_BS_21XX,				// 		8200	8008	2199	21XX系
		eSTORY_BS_7001_21XX,		// 		8200			    21XX系

		eSTORY_CS_2800,				//		8200
		eSTORY_CS_2800_8200,		//       8200 + T50000 総武線Ver車両で走る
		eSTORY_CS_21XX,				// 		8200			    21XX系
		eSTORY_CS_JR2000,			//		8200			    210000系
		eSTORY_CS_RP,				// WWW	8200   		-------　RAPIT
		eSTORY_RS_PANO,				//		8200			      			パノラマ
		eSTORY_RS_MU,
		eSTORY_RS_TOBU50K,			// 東武
		eSTORY_RS_TOBU200,
		eSTORY_RS_DRC,
		eSTORY_RS_HUKU,
		eSTORY_RS_E233,
		eSTORY_LS_86,
		eSTORY_LS_DEKI,
		
		/// <summary>
		/// eSTORY_MAX is 25, the number of stories above it; eSTORY_NONE is set to -1, which puts
		/// it outside 0 to eSTORY_MAX - 1.
		/// </summary>
		eSTORY_MAX,
		eSTORY_NONE = -1,
	}
	
	public enum eCAUSE {
		
		eCAUSE_LS_TAKARA = 0,		
		eCAUSE_LS_KYOTO,		
		eCAUSE_LS_KEISIN,
		
		eCAUSE_BS_K_HAN,				
		eCAUSE_BS_KINTETSU_UP,				
		eCAUSE_BS_KINTETSU_DOWN,
		eCAUSE_BS_TAKARA,		
		eCAUSE_BS_KOUBE_SHORT,		
		eCAUSE_BS_KOUBE,				
		
		eCAUSE_CS_SHINTETSU,
		eCAUSE_CS_KOUBE,
		eCAUSE_CS_KQ,
		eCAUSE_CS_NARA,
		eCAUSE_CS_NANKAI,
		
		eCAUSE_RS_MEI1,
		eCAUSE_RS_MEI2,
		eCAUSE_RS_ISESAKI,
		eCAUSE_RS_NIKKO,
		eCAUSE_RS_TOJO,
		eCAUSE_RS_TAKARA1,
		eCAUSE_RS_TAKARA2,
		
		/// <summary>
		/// Unlike eSTORY, this NONE value is not negative: it comes right after eCAUSE_MAX, so
		/// eCAUSE_MAX is 21 and eCAUSE_NONE is 22.
		/// </summary>
		eCAUSE_MAX,
		eCAUSE_NONE,
	}
	
	/// <summary>
	/// Each GO_ flag is one bit of a uint mask, so flags combine with |: GO_MUSIC_LS | GO_MUSIC_BS
	/// is 128 + 256 = 384. Bit 13 is not assigned.
	/// </summary>
	public const uint	GAME_OPTION_NONE 	= 0;
	public const uint	GO_MABIKI			= (1 << 0);
	public const uint	GO_SCREEN_SMALL		= (1 << 1);
	public const uint	GO_3D_SMALL			= (1 << 2);
	public const uint	GO_NONE_FLEAR		= (1 << 3);
	public const uint	GO_800x600			= (1 << 4);
	public const uint	GO_MUSIC_CHANGE		= (1 << 5);
	public const uint	GO_LOW_TRACK		= (1 << 6);
	public const uint	GO_MUSIC_LS			= (1 << 7);
	public const uint	GO_MUSIC_BS			= (1 << 8);
	public const uint	GO_BG_OFF			= (1 << 9);
	public const uint	GO_HDR_OFF			= (1 << 10);
	public const uint	GO_FOG_OFF			= (1 << 11);
	public const uint	GO_PTCL_OFF			= (1 << 12);
	public const uint	GO_MUSIC_SMOE1		= (1 << 14);
	public const uint	GO_1920				= (1 << 15);
	public const uint	GO_FPS				= (1 << 16);
	public const uint	GO_MUSIC_EURO		= (1 << 17);			//!< BGM:TYPHOON / 3:Counterattack classic
	public const uint	GO_MUSIC_CS			= (1 << 18);			//!< BGM:ONE-TWO-SEVEN
	/// <summary>
	/// BundleExp begins with a dot, and InGamePath begins and ends with a slash.
	/// </summary>
	public const string BundleExp			= ".den";
	public const string InGamePath			= "/InGameData/";
}
