/*
 * Uses BaseWindow unchanged and adds no members of its own.
 */
using UnityEngine;

public class BaseWindowTest : BaseWindow {
}
