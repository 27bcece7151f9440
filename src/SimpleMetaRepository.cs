/*
 * Generic subclass of MetaRepository<T> with no members of its own.
 */
using Mmo;
using UnityEngine;

public class SimpleMetaRepository<T> : MetaRepository<T>
{
}
