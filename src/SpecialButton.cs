/*
 * Serializable data for a special button, holding numbers, ids, a URL, a localization key and a
 * sprite name.
 */
using System;
using QuadaNex;
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
	[Serializable]
	public class SpecialButton
	{
		public int number;

		public int id;

		public int idSkin;
		public string openURL;
		public string localizeKey;
		public string spriteName;

	}
}
