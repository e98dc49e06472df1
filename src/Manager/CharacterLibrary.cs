/*
 * Keeps the list of playable characters and a current one that wraps around on next and previous.
 * Each Character stores its unlocked flag in player prefs as 1 or 0 under its own key with an
 * _ACTIVE suffix. Without PlayerPrefsManager, a character reads as locked and SetActive does
 * nothing.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
	[System.Serializable]
	public class Character
	{
		public string characterName;
		public string characterPrefKey;
		public float health;
		public float speed;
		public float turn;

		public int coinPrice;
		public string iapProductId;

		public bool IsActive()
		{
			// e.g. characterPrefKey "CAR2" gives the key "CAR2_ACTIVE".
			string key = string.Format("{0:G}_ACTIVE", characterPrefKey);
			if(PlayerPrefsManager.instance != null)
			{
				return (PlayerPrefsManager.instance.GetInt(key, 0) != 0);
			}
			return false;
		}

		public void SetActive(bool active)
		{
			string key = string.Format("{0:G}_ACTIVE", characterPrefKey);
			if(PlayerPrefsManager.instance != null)
			{
				PlayerPrefsManager.instance.SetInt(key, active ? 1 : 0);
			}
		}
	}

	public class CharacterLibrary : Singleton<CharacterLibrary>
	{
		public Character[] characters;

		[HideInInspector]
		public Character currentCharacter;

		public int currentIndex {get; private set;}
		public bool isReady {get; private set;}

		private const string characterSelected = "CHARACTER_SELECTED";

		private void Start()
		{
			// initialize all reference
			currentIndex = 0;
			if(PlayerPrefsManager.instance != null)
			{
				// Restores the index saved under CHARACTER_SELECTED, or 0 when none is saved.
				currentIndex = PlayerPrefsManager.instance.GetInt(characterSelected, 0);
			}
			currentCharacter = characters[currentIndex];
		}

		public Character GetCharacter()
		{
			return currentCharacter;
		}

		public Character GetCharacter(int index)
		{
			// Out-of-range indexes give null instead of throwing, and callers test for it.
			if( index < 0 || index >= characters.Length)
			{
				return null;
			}
			return characters[index];
		}

		public int Count()
		{
			return characters.Length;
		}

		/// <summary>
		/// Wraps around: with three characters, index 2 goes to 0 here, and PrevCharacter takes 0
		/// to 2.
		/// </summary>
		public void NextCharacter()
		{
			currentIndex++;
			if(currentIndex >= characters.Length)
			{
				currentIndex = 0;
			}
			currentCharacter = characters[currentIndex];
		}

		public void PrevCharacter()
		{
			currentIndex--;
			if(currentIndex < 0)
			{
				currentIndex = characters.Length - 1;
			}
			currentCharacter = characters[currentIndex];
		}

		public bool IsFirstCharacter()
		{
			return (currentIndex == 0);
		}

		public bool IsLastCharacter()
		{
			return (currentIndex == characters.Length - 1);
		}

		/// <summary>
		/// Unlocks only the first character whose iapProductId matches; with no match nothing
		/// changes.
		/// </summary>
		public void ActivateCharacter(string productId)
		{
			foreach (Character item in characters)
			{
				if(item.iapProductId.Equals(productId))
				{
					item.SetActive(true);
					break;
				}
			}
		}

	} // end of class

} // end of namespace
