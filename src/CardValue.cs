/*
 * Wraps a card's integer value in a serializable struct that compares by value and is written to
 * XML as the element's plain text. Min, Mid and Max hold -100, 0 and 100, while Value and GetValue
 * log an error for zero or any value of magnitude 10 or more.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public struct CardValue : IXmlSerializable
{
    public static CardValue Min = new() { value = -100 };
    public static CardValue Mid = new() { value = 0 };
    public static CardValue Max = new() { value = 100 };

    private int value;

    public int GetValue()
    {
        // Such values are logged as errors but still returned unchanged.
        if (value is <= -10 or 0 or >= 10)
        {
            Debug.LogError("Don't use CardValue.GetValue for special cards");
        }

        return value;
    }

    public static CardValue Value(int value)
    {
        if (value is <= -10 or 0 or >= 10)
        {
            Debug.LogError($"Invalid card value {value}");
        }

        return new()
        {
            value = value
        };
    }

    public override string ToString() =>
        $"CardValue({value})";

    public override bool Equals(object obj)
    {
        return obj is CardValue v && v.value == this.value;
    }

    public override int GetHashCode() =>
        value.GetHashCode();

    public static bool operator ==(CardValue v1, CardValue v2) =>
        v1.Equals(v2);

    public static bool operator !=(CardValue v1, CardValue v2) =>
        !(v1 == v2);

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteString(value.ToString());
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        // Reads back the bare integer text that WriteXml writes, consuming the whole element.
        value = reader.ReadElementContentAsInt();
    }

    public XmlSchema GetSchema()
    {
        return null;
    }
}
