/*
 * An exception type that adds no members of its own to Exception.
 */
using System;

public class VPaintObjectNotDynamicException : Exception
{
}
