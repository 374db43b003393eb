/*
 * Shared LitJson types: an internal Condition state enum numbered 0 to 4, exporter delegates
 * writing an object to a JsonWriter, importer delegates converting input to a value, and a factory
 * for IJsonWrapper instances. Exporters and importers exist as internal object-typed forms and
 * public generic forms. PropertyMetadata bundles a MemberInfo, a field flag and a Type.
 */
using System;
using System.Reflection;

namespace LitJson {
    internal enum Condition {
        InArray = 0,
        InObject = 1,
        NotAProperty = 2,
        Property = 3,
        Value = 4
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate IJsonWrapper WrapperFactory();
}
