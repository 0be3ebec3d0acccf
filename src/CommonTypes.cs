/*
 * Shared small types and helpers: callbacks, enums, a grid point, a seconds-based timestamp, a
 * transform snapshot with sort comparers, an enum bit mask, and packing of small integer arrays
 * into ints. Packing stores value i as the base-codeBase digit at place i, least significant
 * first. Every pack and unpack method takes its digit count from GetMaxCodeLenght, so data must be
 * unpacked with the base used to pack it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class CommonTypes {
	
	public delegate void Callback ();
	public delegate void IntCallback (int param);
	
	public enum Direction {
		Up,
		Right,
		Down,
		Left,
		UpLeft,
		UpRight,
		DownLeft,
		DownRight
	}
	
	public enum Condition {
		NotEqual,
		Less,
		LessOrEqual,
		Equal,
		GreaterOrEqual,
		Greater
	}
	
	public enum Interpolation {
		Linear,
		Slerp,
		Ease_in_out,
		Ease_out_in,
		Hard_ease_in_out,
		Ease_in_out_bounce,
		Slerp_Reversed
	}
	
	/// <summary>
	/// Adds the largest digit at each place until the running total reaches half of int.MaxValue,
	/// and counts the place that crosses it. In base 2 the total after k places is 2^k−1, so the
	/// loop stops at 31.
	/// </summary>
	public static int GetMaxCodeLenght (int codeBase) {
		int currentVal = int.MaxValue;
		int maxLen = 0;
		int tVal = 0;
		while(currentVal-tVal > tVal) {
			tVal += (codeBase-1)*Utils.Pow( codeBase, maxLen );
			maxLen++;
		}
		return maxLen;
	}
	
	/// <summary>
	/// Sets the digit cleanly only if that place is still zero; otherwise the two values add
	/// together.
	/// </summary>
	public static int SetBigValue (int code, int codeBase, int cell, int value) {
		return code+value*Utils.Pow(codeBase, cell);
	}
	
	/// <summary>
	/// Drops the lower places but keeps the higher ones: base 10, code 345, cell 1 gives 34, not 4.
	/// </summary>
	public static int GetBigValue (int code, int codeBase, int cell) {
		return code/Utils.Pow(codeBase, cell);
	}
	
	//Takes an int returned from Code (or List<int> returned from CodeToList) and returns an array of values. 
	//each one represents a value that the user stored in "codeBase" base notation
	public static int[] Decode (int code, int codeBase) {
		// Each pass takes code mod base^(i+1), which is digit i times base^i once the lower digits
		// are removed. Base 10, code 345 gives 5, then 40/10 = 4, then 300/100 = 3. The array
		// always has codeLength entries, and the unused places read as 0.
		int codeLength = GetMaxCodeLenght(codeBase);
		int[] data = new int[codeLength];
		for(int i = 0; i < codeLength; i ++) {
			try {
				data[i] = code%Utils.Pow( codeBase, i+1 );
			} catch (DivideByZeroException) {
				data[i] = code%codeBase;
			}
			code -= data[i];
			data[i] /= Utils.Pow( codeBase, i ); //convert back to base 10 from "codeBase"
		}
		return data;
	}
	
	//encodes an array of values in an integer, which can be retrived with Decode method
	//if all values of the array cannot be encoded in an integer use CodeToList instead
	public static int Code (int[] data, int codeBase) {
		int codeLength = GetMaxCodeLenght(codeBase);
		if(data.Length >= codeLength) {
			Debug.LogException(new ArgumentOutOfRangeException("Data have to many elements to code in base "+codeBase+". Expected maximum "+codeLength+" got "+data.Length+
			                                                   " Use CommonTypes.CodeToList() to get multiple codes for collection"));
		}
		int code = 0;
		// Values must lie between 0 and codeBase−1 to come back unchanged: in base 10, [12] packs
		// to 12 and decodes as [2, 1].
		for(int i = 0; i < data.Length; i++) {
			code+= data[i]*Utils.Pow( codeBase, i );
		}
		return code;
	}
	
	public static List<int> CodeToList (int[] data, int codeBase) {
		List<int> codes = new List<int>();
		int maxCodeLenght = GetMaxCodeLenght(codeBase);
		// Splits data into chunks of maxCodeLenght values and packs each chunk from place 0. In
		// base 2, 40 values give two codes, holding 31 and 9 values. Empty data gives an empty
		// list.
		for(int listIndex = 0; listIndex*maxCodeLenght < data.Length; listIndex++) {
			int code = 0;
			int codeSignIndex = 0;
			for(int i = listIndex*maxCodeLenght; i < Mathf.Min(maxCodeLenght*(listIndex+1), data.Length); i++) {
				code+= data[i]*Utils.Pow( codeBase, codeSignIndex );
				codeSignIndex++;
			}
			codes.Add(code);
		}
		return codes;
	}
	
	//takes a list of ints produced with CodeToList method and decodes them back to array of ints which can be passed into List
	//to produce the exact list CodeToList was called on
	public static void DecodeFromList (List<int> codes, int codeBase, out int[] decodedValues) {
		// Each code unpacks to a full codeLength block, so a short last chunk comes back padded
		// with zeros. The result always has codes.Count × codeLength entries.
		List<int> decodedList = new List<int>();
		int codeLength = GetMaxCodeLenght(codeBase);
		for(int codeIndex = 0; codeIndex < codes.Count; codeIndex++) {
			int code = codes[codeIndex];
			int[] data = new int[codeLength];
			for(int i = 0; i < codeLength; i ++) {
				try {
					data[i] = code%Utils.Pow( codeBase, i+1 );
				} catch (DivideByZeroException) {
					data[i] = code%codeBase;
				}
				code -= data[i];
				data[i] /= Utils.Pow( codeBase, i ); //convert back to base 10 from "codeBase"
			}
			decodedList.AddRange(data);
		}
		decodedValues = decodedList.ToArray();
	}
	
	/// <summary>
	/// Counts whole seconds from a fixed base date. The cast drops fractions, earlier dates give
	/// negative values, and an int covers about 68 years on either side of the base.
	/// </summary>
	public struct Timestamp {
		static DateTime baseDate = new DateTime(2000,1,1,0,0,0);
		
		public static int GetSeconds (DateTime date) {
			return (int)(date - baseDate).TotalSeconds;
		}
		
		public static DateTime GetDateTime (int seconds) {
			return baseDate.AddSeconds(seconds);
		}
	}
	
	public struct Point {
		public int x, y;
		
		public Point (int _x, int _y) {
			x = _x;
			y = _y;
		}
		
		public override bool Equals (object obj)
		{
			return obj is Point && this == (Point)obj;
		}
		public override int GetHashCode ()
		{
			// Combines the parts with XOR, so mirrored points such as (1,2) and (2,1) share a
			// hash; == still tells them apart.
			return x.GetHashCode() ^ y.GetHashCode();
		}
		
		public static bool operator == (Point x, Point y) {
			return x.x == y.x && x.y == y.y;
		}
		
		public static bool operator != (Point x, Point y) {
			return !(x == y);
		}
		
		public override string ToString ()
		{
			return "X: "+x+" Y: "+y;
		}
		
		public Point Offset (int _x, int _y) {
			return new Point(x+_x,y+_y);
		}
	}
	
	public class Requirement {
		public Callback onRequirementMet = null;
		public Callback onRequirementNoLongerMet = null;
		public float requirement = 0;
		public bool metRequirement = false;
		
		public Requirement (Callback meetsRequirement, Callback doesentMeetsRequirement, float requirement) {
			this.onRequirementMet = meetsRequirement;
			this.onRequirementNoLongerMet = doesentMeetsRequirement;
			this.requirement = requirement;
			this.metRequirement = false;
		}
	}
	
	public struct TinyTransform {
		public int id;
		public Vector3 position;
		public Quaternion rotation;
		
		public Transform transform;
		
		public TinyTransform (Vector3 position, Quaternion rotation, int id = -1) {
			this.id = id;
			this.position = position;
			this.rotation = rotation;
			this.transform = null;
		}
		
		/// <summary>
		/// Takes local, not world, position and rotation and keeps the Transform. Later moves of
		/// that Transform do not change the stored position or rotation.
		/// </summary>
		public TinyTransform (Transform transform, int id = -1) {
			this.id = id;
			this.position = transform.localPosition;
			this.rotation = transform.localRotation;
			this.transform = transform;
		}
		
		/// <summary>
		/// Orders by y ascending, then by x ascending, as a Comparison for List.Sort.
		/// </summary>
		public static int Compare (TinyTransform x, TinyTransform y) {
			if(x.position.y == y.position.y) {
				if(x.position.x > y.position.x) {
					return 1;
				} else if(x.position.x < y.position.x) {
					return -1;
				} else {
					return 0;
				}
			} else if(x.position.y > y.position.y) {
				return 1;
			} else {
				return -1;
			}
		}
		
		/// <summary>
		/// Gives the opposite order: y descending, then x descending.
		/// </summary>
		public static int ReverseCompare (TinyTransform x, TinyTransform y) {
			if(x.position.y == y.position.y) {
				if(x.position.x < y.position.x) {
					return 1;
				} else if(x.position.x > y.position.x) {
					return -1;
				} else {
					return 0;
				}
			} else if(x.position.y < y.position.y) {
				return 1;
			} else {
				return -1;
			}
		}
		
		/// <summary>
		/// Returns 1 when x has the smaller z, so a sort puts larger z first.
		/// </summary>
		public static int CompareZ (TinyTransform x, TinyTransform y) {
			if(x.position.z == y.position.z) {
				return 0;
			} else if(x.position.z < y.position.z) {
				return 1;
			} else {
				return -1;
			}
		}
	}

	/** Simple class which makes handling enum flags like int.*/
	[System.Serializable]
	public class FlagMask<T> where T : struct, System.IConvertible {
		int _value;

		public FlagMask () {
			if(!typeof(T).IsEnum) {
				throw new System.ArgumentException("T must be an enumerated type");
			}

			value = 0;
		}

		public FlagMask (T initValue) {
			if(!typeof(T).IsEnum) {
				throw new System.ArgumentException("T must be an enumerated type");
			}
			Clear();
			SetFlag(initValue);

		}
		public bool IsSetAll (params T[] flags) {
			foreach(var flag in flags) {
				if(!IsSet(flag)) {
					return false;
				}
			}
			return true;
		}

		public bool IsSetAny (params T[] flags) {
			foreach(var flag in flags) {
				if(IsSet(flag)) {
					return true;
				}
			}
			return false;
		}

		public int value {
			get{ return _value;}
			set {_value = value;}
		}

		/// <summary>
		/// Enum value n maps to bit n−1, so value 3 sets bit 2 (mask 4); values of 0 or below are
		/// ignored. C# takes shift counts mod 32, so only values 1 to 32 get distinct bits.
		/// </summary>
		public void SetFlag (T flag) {
			int i = System.Convert.ToInt32(flag);
			if(i <= 0) {
				return;
			}
			--i;
			_value |= (1 << i);
		}

		public void UnsetFlag (T flag) {
			int i = System.Convert.ToInt32(flag);
			if(i <= 0) {
				return;
			}
			--i;
			// Checking first makes the XOR clear the bit instead of toggling it.
			if(IsSet(flag)) {
				_value ^= 1 << i;
			}
		}

		public bool IsSet (T flag) {
			int i = System.Convert.ToInt32(flag);
			if(i <= 0) {
				return false;
			}
			--i;
			return (_value & (1 << i)) != 0;
		}

		public void Clear () {
			_value = 0;
		}
		public void Any () {
			// int.MaxValue sets only bits 0 to 30, so an enum value of 32 still reads as unset.
			_value = int.MaxValue;
		}
	}
}
