/*
 * Key that pairs a source type with a name; its equality, hash and text form use only the name.
 */
using UnityEngine;
using System;

public class AttributeKey
{
    public Type source { get; }

    public string name { get; }


    public AttributeKey(Type source, string name)
    {
        this.source = source;
        this.name = name;
    }

    public override bool Equals(object obj)
    {
        if (this == obj)
        {
            return true;
        }

        if (obj == null || !(obj is AttributeKey))
        {
            return false;
        }

        var key = (AttributeKey)obj;
        // Source is not compared, so keys with the same name from different types are equal.
        return this.name.Equals(key.name);
    }

    public override int GetHashCode()
    {
        return 629 + (name == null ? 0 : name.GetHashCode());
    }

    public override string ToString()
    {
        return this.name;
    }
}
