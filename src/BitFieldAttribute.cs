/*
 * A Unity PropertyAttribute that only stores the Type passed to its constructor.
 */
using System;
using UnityEngine;

public class BitFieldAttribute : PropertyAttribute
{
    public Type propType;
    public BitFieldAttribute(Type aType) { propType = aType; }
}
