using UnityEngine;

/// <summary>
/// The chapter popup's tutorial; it has no behaviour of its own.
/// </summary>
public class LevelGoalsTutorialController : MonoBehaviour
{
}
