/*
 * Tracks the clothes a character wears, keyed by slot, with 0 meaning an empty slot. ChangeCloth
 * keeps a dress from being worn with a shirt or trousers, and it refills empty hair, shirt and
 * trousers slots with default ids. Every slot change is reported through onClothChanged. CheckDel
 * and ResetCloth route their changes through the same rules, while AfterInit applies the defaults
 * silently.
 */
using System;
using System.Collections.Generic;

public class Pet
{
	public Gender gender;

	private Player player;

	public Action<ClothType, int> onClothChanged;

	/// <summary>
	/// Maps a slot number (a ClothType cast to int) to a cloth id. The code uses 0 for Hair, 1 for
	/// Dress, 3 for Shirt and 4 for Trousers.
	/// </summary>
	public Dictionary<int, int> wearing = new Dictionary<int, int>();

	public Pet(Gender _gender)
	{
		this.gender = _gender;
	}

	public void CheckDel()
	{
		if (Player.instance.deletedCloth != null && Player.instance.deletedCloth.Count > 0)
		{
			// Iterates a copy because ChangeCloth writes to wearing, and changing the dictionary
			// while enumerating it would throw.
			Dictionary<int, int> wearingCopy = new Dictionary<int, int>(this.wearing);
			foreach (KeyValuePair<int, int> slot in wearingCopy)
			{
				if (Player.instance.deletedCloth.Contains(slot.Value))
				{
					// The slot holds a deleted id, so it is set to 0 and the default refill below
					// may replace it.
					this.ChangeCloth((ClothType)slot.Key, 0);
				}
			}
		}
	}

	public void ChangeCloth(ClothType type, int clothId)
	{
		if (type == ClothType.Shirt || type == ClothType.Trousers)
		{
			if (this.wearing.ContainsKey((int)ClothType.Dress) && this.wearing[(int)ClothType.Dress] != 0)
			{
				this.wearing[(int)ClothType.Dress] = 0;
				this.onClothChanged(ClothType.Dress, 0);
			}
		}
		if (type == ClothType.Dress)
		{
			if (this.wearing.ContainsKey((int)ClothType.Shirt) && this.wearing[(int)ClothType.Shirt] != 0)
			{
				this.wearing[(int)ClothType.Shirt] = 0;
				this.onClothChanged(ClothType.Shirt, 0);
			}
			if (this.wearing.ContainsKey((int)ClothType.Trousers) && this.wearing[(int)ClothType.Trousers] != 0)
			{
				this.wearing[(int)ClothType.Trousers] = 0;
				this.onClothChanged(ClothType.Trousers, 0);
			}
		}
		// Choosing the id a slot already holds takes it off instead.
		if (!this.wearing.ContainsKey((int)type) || this.wearing[(int)type] != clothId)
		{
			this.wearing[(int)type] = clothId;
			this.onClothChanged(type, clothId);
		}
		else
		{
			this.wearing[(int)type] = 0;
			this.onClothChanged(type, 0);
		}
		// Example: a dress in slot 1 and ChangeCloth(Shirt, 7) gives slot 1 = 0, slot 3 = 7 and
		// slot 4 = 10001, since trousers was empty and no dress remains.
		if (!this.wearing.ContainsKey((int)ClothType.Trousers) || this.wearing[(int)ClothType.Trousers] == 0)
		{
			if (!this.wearing.ContainsKey((int)ClothType.Dress) || this.wearing[(int)ClothType.Dress] == 0)
			{
				this.onClothChanged(ClothType.Trousers, 10001);
				this.wearing[(int)ClothType.Trousers] = 10001;
			}
		}
		if (!this.wearing.ContainsKey((int)ClothType.Shirt) || this.wearing[(int)ClothType.Shirt] == 0)
		{
			if (!this.wearing.ContainsKey((int)ClothType.Dress) || this.wearing[(int)ClothType.Dress] == 0)
			{
				this.onClothChanged(ClothType.Shirt, 10000);
				this.wearing[(int)ClothType.Shirt] = 10000;
			}
		}
		if (!this.wearing.ContainsKey((int)ClothType.Hair) || this.wearing[(int)ClothType.Hair] == 0)
		{
			this.onClothChanged(ClothType.Hair, 10002);
			this.wearing[(int)ClothType.Hair] = 10002;
		}
	}

	public List<int> GetClothByPart(ClothType clothType)
	{
		// Stays null when the gender's table has no entry for this type. Any gender other than
		// MALE reads the female table.
		List<int> result = null;
		if (this.gender == Gender.MALE)
		{
			Player.instance.maleClothes.TryGetValue(clothType, out result);
		}
		else
		{
			Player.instance.femaleClothes.TryGetValue(clothType, out result);
		}
		return result;
	}

	public void ResetCloth()
	{
		TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("cancel", null);

		// Gathers the worn slots first, so that wearing is not written to while it is being
		// enumerated.
		Dictionary<int, int> wornSlots = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> slot in this.wearing)
		{
			if (slot.Value != 0)
			{
				wornSlots[slot.Key] = 0;
			}
		}
		foreach (KeyValuePair<int, int> slot in wornSlots)
		{
			this.wearing[slot.Key] = 0;
			this.onClothChanged((ClothType)slot.Key, 0);
		}
		this.wearing[(int)ClothType.Trousers] = 10001;
		this.onClothChanged(ClothType.Trousers, 10001);
		this.wearing[(int)ClothType.Shirt] = 10000;
		this.onClothChanged(ClothType.Shirt, 10000);
		this.wearing[(int)ClothType.Hair] = 10002;
		this.onClothChanged(ClothType.Hair, 10002);
	}

	public void AfterInit()
	{
		// Applies the same defaults as ChangeCloth but raises no onClothChanged events.
		if (!this.wearing.ContainsKey((int)ClothType.Trousers) || this.wearing[(int)ClothType.Trousers] == 0)
		{
			if (!this.wearing.ContainsKey((int)ClothType.Dress) || this.wearing[(int)ClothType.Dress] == 0)
			{
				this.wearing[(int)ClothType.Trousers] = 10001;
			}
		}
		if (!this.wearing.ContainsKey((int)ClothType.Shirt) || this.wearing[(int)ClothType.Shirt] == 0)
		{
			if (!this.wearing.ContainsKey((int)ClothType.Dress) || this.wearing[(int)ClothType.Dress] == 0)
			{
				this.wearing[(int)ClothType.Shirt] = 10000;
			}
		}
		if (!this.wearing.ContainsKey((int)ClothType.Hair) || this.wearing[(int)ClothType.Hair] == 0)
		{
			this.wearing[(int)ClothType.Hair] = 10002;
		}
	}
}
