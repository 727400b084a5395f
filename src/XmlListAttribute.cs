using System;

// Marks the member of a table's container that holds its rows.
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class XmlListAttribute : Attribute
{
}
