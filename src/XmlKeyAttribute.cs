using System;

// Marks the member of a table row that keys it in its table.
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class XmlKeyAttribute : Attribute
{
}
