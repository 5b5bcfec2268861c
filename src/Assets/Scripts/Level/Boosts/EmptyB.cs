/*
 * Adds nothing, so it behaves exactly as a plain Boost.
 */
using UnityEngine;

public class EmptyB : Boost 
{

}
