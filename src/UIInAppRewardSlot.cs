/*
 * Declares an empty class with no members.
 */
using Marlboro;
using MaldivesUnity;
using UnityEngine;

public class UIInAppRewardSlot {
}
