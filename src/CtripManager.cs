/*
 * Empty singleton whose only job is to host ResourceManager's loading coroutines.
 */
using UnityEngine;

public class CtripManager : MonoSingleton<CtripManager>
{
}
