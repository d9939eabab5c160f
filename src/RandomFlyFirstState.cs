/*
 * Empty Animator state behaviour with no overridden callbacks.
 */
using UnityEngine;

public class RandomFlyFirstState : StateMachineBehaviour
{

}
