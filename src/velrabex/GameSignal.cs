/*
 * Declares two parameterless Strange signal types, BossSpawnSignal and BossDieSignal.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace velrabex
{
    public class BossSpawnSignal : Signal { }
    public class BossDieSignal : Signal{ }
}
