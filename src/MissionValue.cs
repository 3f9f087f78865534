/*
 * Holds static mission state that lives for the app's lifetime and is shared across scenes. It has
 * enums naming what a mission can target, two sets of three lists that track normal and special
 * missions (offered, accepted and awaiting claim), PlayerPrefs key strings and per-type int
 * counters. XmasPopup clears the special lists directly when its event expires. GetMissionTime
 * maps a mission's type to a stored PlayerPrefs integer.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MissionValue
{
		/// <summary>
		/// These are the photo kinds that TriggerMissionCamera posts with OnTookPhoto; SleepingCat
		/// is pinned to 1, so the rest run from 2 to 7.
		/// </summary>
		public enum TookPhotoType
		{
				None = 0,
				SleepingCat = 1,
				EattingCat,
				hungryCat,
				TalkingCat,
				ChasingCat,
				TalkingCats,
				GiantCats,
				XmassTree
		}

		public enum CollectType
		{
				None = 0,
				SolidBulbs,
				SolidBalls,
				SolidBells,
				StripedBalls,
				StripedBells,
				StripedBulbs,
				DotsBalls,
				DotsBells,
				DotsBulbs,
				Weaths,
				ColorBombs,
				CommonBoxes,
				RareBoxes,
				LegendaryBoxes,
				Stars,
	//xmas item
	
				SolidPines,
				/// <summary>
				/// Numbering runs on from Stars = 15, so SolidPines is 16 and this member is 17;
				/// inserting a member anywhere above shifts every later value.
				/// </summary>
				NormalHeart,
				SolidBow,
				StripedPines,
				StripedHeart,
				StripedBows,
				DotsBows,
				BorderedHeart,
				DotsPines,
				Leaf,
				Ecards,
				EasterEgg}

		;
		public enum ToyType
		{
				None = 0,
				Bone,
				Mouse,
				Chili,
				GiantDonut,
				Ball,
				Carrot,
				Candy,
				Firework,
				MusicBox,
				Chocolate,
				Cupcake
		}

		;
		public enum LikeSocialType
		{
				None = 0,
				Facebook,
				Twitter
		}

		public enum GardenType
		{
				None = 0,
				RedLeveasGarden,
				FrozenBamBooGarden,
				GalaxyGarden,
				CandyGarden,
		}

		public enum UnboxType
		{
				None = 0,
				Time,
				Hat,
				Neck,
				Face,
				Wing,
				CommonBox,
				RareBox,
				LegenDary
		}

		;
		/// <summary>
		/// Being static, this resets to false on each app launch unless other code sets it.
		/// </summary>
		public static bool IsFirstTimePlayGame = false;
		public static List<MissionItems> currentMission = new List<MissionItems> (); //missions currnt
	
		public static List<MissionItems> currentMisionActive = new List<MissionItems> ();
		//Mission Accept
	
		public static List<MissionItems> waitingForClaim = new List<MissionItems> ();
		//mission completed, waiting Claim
	
		//Special MissionsType
		public static List<SpecialMissionItems> currentSpecialMission = new List<SpecialMissionItems> (); //missions currnt
	
		public static List<SpecialMissionItems> currentSpecialMissionActive = new List<SpecialMissionItems> ();
		//Mission Accept
	
		public static List<SpecialMissionItems> waitingForSpecialClaim = new List<SpecialMissionItems> ();
		//mission completed, waiting Claim

		public static string prefUnbox = "timePrefUnbox";
		public static string prefLevelUp = "timePrefLevelUp";
		public static string prefDress = "timePrefDress";
		public static string prefEarnCoins = "timeprefEarnCoins";
		public static string prefFising = "timeprefFising";
		public static string prefTapCat = "timePrefTapCat";
		public static string prefTookPhoto = "timePrefTookPhoto";
		public static string prefToy = "timePrefToy";
		public static string prefUnlockGarden = "timePrefUnlockGarden";
		public static string prefFeedCats = "timePrefFeedCats";
		public static string prefCollect = "timePrefCollects";

		/// <summary>
		/// These in-memory counters are not read by GetMissionTime, which goes to PlayerPrefs
		/// directly.
		/// </summary>
		public static int CurrentTimeUnbox = 0;
		public static int CurrentFeedCats = 0;
		public static int CurrentTimeLevelUp = 0;
		public static int CurrentTimeDress = 0;
		public static int CurrentTimeEarnCoins = 0;
		public static int CurrentTimeFishing = 0;
		public static int CurrentTimeTapCat = 0;
		public static int CurrentTimeTookPhoto = 0;
		public static int CurrentTimeToy = 0;
		public static int CurrentTimeUnlockGarden = 0;
		public static int CurrentTimeCollect=0;
        /// <summary>
        /// Returns the stored count for the mission's type by reading PlayerPrefs under a key
        /// spelled like the matching CurrentTime field (CurrentFeedCats for FeedCats), not under
        /// the pref strings above; a missing key reads as 0.
        /// </summary>
        public static int GetMissionTime(MissionItems item)
        {
          switch (item.misionType)
	        {
            case MissionsType.EarnCoins:
            return PlayerPrefs.GetInt("CurrentTimeEarnCoins");
            
            case MissionsType.Dress:
            return PlayerPrefs.GetInt("CurrentTimeDress");
                
            case MissionsType.FeedCats:
            return PlayerPrefs.GetInt("CurrentFeedCats");
            
            case MissionsType.Fishing:
            return PlayerPrefs.GetInt("CurrentTimeFishing");

            case MissionsType.LevelUp:
            return PlayerPrefs.GetInt("CurrentTimeLevelUp");

            case MissionsType.TapCat:
            return PlayerPrefs.GetInt("CurrentTimeTapCat");

            case MissionsType.TookPhotos:
            return PlayerPrefs.GetInt("CurrentTimeTookPhoto");

            case MissionsType.Toy:
            return PlayerPrefs.GetInt("CurrentTimeToy");

            case MissionsType.Unbox:
            return PlayerPrefs.GetInt("CurrentTimeUnbox");

            case MissionsType.UnlockGarden:
            return PlayerPrefs.GetInt("CurrentTimeUnlockGarden");

            case MissionsType.Collect:
            return PlayerPrefs.GetInt("CurrentTimeCollect");
	         		
	        }
            // Mission types not listed in the switch yield 0, the same value as a key that was
            // never written.
            return 0;
        }
}
