/*
 * Declares an empty attribute with no members or usage restrictions.
 */
using System;

internal class EditorCallAttribute : Attribute
{
}
