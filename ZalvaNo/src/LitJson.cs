/*
 * Declares JSON member metadata (a reflected MemberInfo with its type and a field flag), delegate
 * shapes for exporting values to a JsonWriter and importing them, and a five-value Condition enum.
 */
using System;
using System.Reflection;

internal struct PropertyMetadata
{
    public MemberInfo Info;
    public bool       IsField;
    public Type       Type;
}
internal delegate void ExporterFunc(object obj, JsonWriter writer);
public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
internal delegate object ImporterFunc(object input);
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
public delegate IJsonWrapper WrapperFactory();

internal enum Condition
{
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}
