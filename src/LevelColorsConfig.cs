/*
 * Asset holding a list of skins, each a pair of background gradient colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelColorsConfig : ScriptableObject
{
	public List<Skin> skins;
}

[Serializable]
public class Skin
{
	public Color backGradient1;
	public Color backGradient2;
}
