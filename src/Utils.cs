using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small general helpers used across the game.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Integer power: Pow(10, 3) = 1000.
	/// </summary>
	public static int Pow(int value, int exponent)
	{
		int result = 1;
		for (int i = 0; i < exponent; i++)
		{
			result *= value;
		}
		return result;
	}

	public static T PickRandom<T>(List<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Signed angle in degrees that turns from to to (counterclockwise positive).
	/// </summary>
	public static float AngleBetween(Vector2 from, Vector2 to)
	{
		return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
	}

	public static void alpha(SpriteRenderer renderer, float alpha)
	{
		Color color = renderer.color;
		color.a = alpha;
		renderer.color = color;
	}

	public static T Last<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}

	/// <summary>
	/// Wraps value into min..max (both inclusive): Wrap(3, 0, 2) = 0, Wrap(-1, 0, 2) = 2.
	/// </summary>
	public static int Wrap(this int value, int min, int max)
	{
		int range = max - min + 1;
		return ((value - min) % range + range) % range + min;
	}

	/// <summary>
	/// Random int in min..max-1 other than except (min when there is no other choice).
	/// </summary>
	public static int RandomExcept(int min, int max, int except)
	{
		if (except < min || except >= max)
		{
			return UnityEngine.Random.Range(min, max);
		}
		if (max - min <= 1)
		{
			return min;
		}
		int value = UnityEngine.Random.Range(min, max - 1);
		return value >= except ? value + 1 : value;
	}
}
