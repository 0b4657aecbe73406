// Stand-in for MsgPack-Cli (MsgPack.Serialization.MessagePackSerializer), packing through the MessagePack package.
using System;
using System.Collections;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MsgPack.Serialization
{
	public static class MessagePackSerializer
	{
		public static MessagePackSerializer<T> Get<T>()
		{
			return new MessagePackSerializer<T>();
		}
	}

	public class MessagePackSerializer<T>
	{
		public byte[] PackSingleObject(T objectTree)
		{
			return global::MessagePack.MessagePackSerializer.Serialize(objectTree, FieldObjectResolver.Options);
		}

		public T UnpackSingleObject(byte[] buffer)
		{
			return global::MessagePack.MessagePackSerializer.Deserialize<T>(buffer, FieldObjectResolver.Options);
		}
	}

	// Plain classes and structs go to FieldObjectFormatter; the rest (primitives, strings, arrays,
	// lists) to the package's standard resolver.
	internal class FieldObjectResolver : IFormatterResolver
	{
		public static readonly FieldObjectResolver Instance = new FieldObjectResolver();
		public static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(CompositeResolver.Create(Instance, StandardResolver.Instance));

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return Cache<T>.Formatter;
		}

		private static class Cache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter = IsPlain(typeof(T)) ? new FieldObjectFormatter<T>() : null;
		}

		private static bool IsPlain(Type t)
		{
			return !(t.IsPrimitive || t.IsEnum || t.IsArray || t.IsInterface || t.IsAbstract || typeof(IEnumerable).IsAssignableFrom(t)
				|| (t.Namespace != null && t.Namespace.StartsWith("System")));
		}
	}

	// An object is an array of its public fields in declaration order (MsgPack-Cli's default array
	// form); unpacking starts from the default constructor (a class) or default value (a struct).
	internal class FieldObjectFormatter<T> : IMessagePackFormatter<T>
	{
		private static readonly FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);

		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			if (value == null) {
				writer.WriteNil();
				return;
			}
			writer.WriteArrayHeader(fields.Length);
			foreach (FieldInfo field in fields) {
				global::MessagePack.MessagePackSerializer.Serialize(field.FieldType, ref writer, field.GetValue(value), options);
			}
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil()) {
				return default(T);
			}
			object obj = typeof(T).IsValueType ? (object)default(T) : Activator.CreateInstance(typeof(T), true);
			int count = reader.ReadArrayHeader();
			for (int i = 0; i < count; i++) {
				if (i < fields.Length) {
					fields[i].SetValue(obj, global::MessagePack.MessagePackSerializer.Deserialize(fields[i].FieldType, ref reader, options));
				} else {
					reader.Skip();
				}
			}
			return (T)obj;
		}
	}
}
