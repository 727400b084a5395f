/*
 * Deserializes an XML table of type T, whose class derives from this generic base, and then
 * indexes its rows by key. Load reads the file, then FindArrayList finds the row list by
 * reflecting over the subclass's public fields for XmlListAttribute, then ConvertToTable fills
 * Table from that list, so these two steps must run in that order. LoadFromText only deserializes,
 * and List and Table stay unset until a caller runs both steps.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class DataTable<T, U, V>
        where T : class
{
    private XDictionary<U, V> _tables;
    private List<V> _listdata;

    public DataTable()
    {
    }

    public XDictionary<U, V> Table
    {
        get { return _tables; }
    }

    public List<V> List
    {
        get { return _listdata; }
    }

    public void FindArrayList()
    {
        Type t = this.GetType();
        // GetType returns the concrete subclass, so its public fields are searched, and the first
        // field marked with XmlListAttribute wins.
        foreach (var field in t.GetFields())
        {
            foreach (var attr in field.GetCustomAttributes(true))
            {
                var listAttr = attr as XmlListAttribute;
                if (null != listAttr)
                {
                    _listdata = (List<V>)field.GetValue(this);
                    return;
                }
            }
        }
    }

    public void ConvertToTable()
    {
        if (_tables != null)
        {
            _tables.Clear();
        }

        // Each call replaces the old dictionary with a fresh one, so a rebuild never mixes in
        // stale keys.
        _tables = new XDictionary<U, V>();

        // Requires FindArrayList to have set _listdata first; a null list makes this foreach
        // throw.
        foreach (V v in _listdata)
        {
            Type t = v.GetType();

            // Every property and every field marked with XmlKeyAttribute adds an entry, so a row
            // with two key members is indexed twice.
            foreach (var prop in t.GetProperties())
            {
                foreach (var attr in prop.GetCustomAttributes(true))
                {
                    var keyAttr = attr as XmlKeyAttribute;
                    if (null != keyAttr)
                    {
                        this.Table.Add((U)prop.GetValue(v, null), v);
                    }
                }
            }

            foreach (var field in t.GetFields())
            {
                foreach (var attr in field.GetCustomAttributes(true))
                {
                    var keyAttr = attr as XmlKeyAttribute;
                    if (null != keyAttr)
                    {
                        this.Table.Add((U)field.GetValue(v), v);
                    }
                }
            }
        }
    }

    public static T Load(string path)
    {
        XmlSerializer _xs = new System.Xml.Serialization.XmlSerializer(typeof(T));

        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            T data = _xs.Deserialize(fs) as T;
            // The as-cast yields null unless T derives from DataTable<T, U, V> with these same
            // type arguments.
            DataTable<T, U, V> base_data = data as DataTable<T, U, V>;
            base_data.FindArrayList();
            base_data.ConvertToTable();

            return data;
        }
    }

    public static T LoadFromText(string text)
    {
        XmlSerializer _xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
        return _xs.Deserialize(new StringReader(text)) as T;
    }
}
