/*
 * Converts object graphs to and from XML over one stream using reflection. Serialize walks an
 * object's fields, including those declared on base classes, and writes each one as a child
 * element. Simple values such as primitives, strings, enums, dates, time spans, GUIDs and byte
 * arrays become text; any other value recurses under an element named after its type. Deserialize
 * reverses this with a stack of DeserializationState frames, switching between reading type-named
 * elements and field-named elements, and uses the objects factory to resolve type names, build
 * instances and find fields. The element names SerializeAssignableObject writes must match the
 * keys of internalTypeMap for bare values to read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Serialization
{
	#region XML serializer/deserializer

	/// <summary>
	/// Serialize/deserialize objects to/from XML format.
	/// Underlied objects factory is used to create object from it's class name
	/// </summary>
	public class XmlSerializer : ISerializer
	{
		private XmlTextReader      xmlReader;
		private XmlTextWriter      xmlWriter;
		private IObjectsFactory    objectsFactory;
		Dictionary<String, Type> internalTypeMap;

		public XmlSerializer(Stream stream, IObjectsFactory factory)
		{
			// The reader and the writer share the one stream passed in.
			xmlReader = new XmlTextReader(stream);
			// The output is ASCII, and byte arrays write bytes outside 0x20..0x7F as character
			// references.
			xmlWriter = new XmlTextWriter(stream, Encoding.ASCII);
			xmlWriter.Formatting = Formatting.Indented;
			objectsFactory = factory;
			// Maps the element names used for bare simple values to their types.
			// SerializeAssignableObject writes these same names, so a name added on one side must
			// be added on the other.
			internalTypeMap = new Dictionary<String, Type>();
			internalTypeMap.Add("int", typeof(System.Int32));
			internalTypeMap.Add("string", typeof(System.String));
			internalTypeMap.Add("date", typeof(System.DateTime));
			internalTypeMap.Add("timespan", typeof(System.TimeSpan));
			internalTypeMap.Add("guid", typeof(Guid));
			internalTypeMap.Add("array", typeof(byte[]));
		}

		/// <summary>
		/// Decides which types are stored as a single text value rather than as nested elements.
		/// Serialize and Deserialize both use it to choose the text path, so this list has to match
		/// the branches in AssignValue.
		/// </summary>
		private bool CanAssign(Type type)
		{
			return type.IsPrimitive 
                || type == typeof(string) 
                || type.IsEnum
                || type == typeof(DateTime)
                || type == typeof(TimeSpan)
                || type == typeof(Guid)
                || type == typeof(byte[]);
		}
		
		/// <summary>
		/// Parses text into a boxed value of the given type, and returns null for any type with no
		/// branch here. Enums come back as a boxed Int32, not as the enum type. For byte arrays
		/// each char is cast to a byte, so "AB" becomes {0x41, 0x42}; the reader has already
		/// expanded character references into chars. Dates are parsed with RoundtripKind, which
		/// accepts the "o" format written by the serializer.
		/// </summary>
		private object AssignValue(Type fieldType, string strVal) 
		{
			object val = null;

			if (fieldType.IsPrimitive) {
				if (fieldType == typeof(int)) {
					val = Convert.ToInt32(strVal);
				} else if (fieldType == typeof(uint)) {
					val = Convert.ToUInt32(strVal);
				} else if (fieldType == typeof(long)) {
					val = Convert.ToInt64(strVal);
				} else if (fieldType == typeof(ulong)) {
					val = Convert.ToUInt64(strVal);
				} else if (fieldType == typeof(short)) {
					val = Convert.ToInt16(strVal);
				} else if (fieldType == typeof(ushort)) {
					val = Convert.ToUInt16(strVal);
				} else if (fieldType == typeof(byte)) {
					val = Convert.ToByte(strVal);
				} else if (fieldType == typeof(bool)) {
					val = Convert.ToBoolean(strVal);
				} else if (fieldType == typeof(sbyte)) {
					val = Convert.ToSByte(strVal);
				} else if (fieldType == typeof(char)) {
					val = Convert.ToChar(strVal);
				} else if (fieldType == typeof(double)) {
					val = Convert.ToDouble(strVal);
				} else if (fieldType == typeof(float)) {
					val = Convert.ToSingle(strVal);
				}
			} else if (fieldType == typeof(string)) {
				val = strVal;
			} else if (fieldType == typeof(byte[])) {
				byte[] arr = new byte[strVal.Length];
				for (int i = 0; i < strVal.Length; i++) {
					arr[i] = (byte)strVal[i];
				}
				val = arr;
			} else if (fieldType.IsEnum) {
				val = Convert.ToInt32(strVal);
			} else if (fieldType == typeof(Guid)) {
				val = new Guid(strVal);
			} else if (fieldType == typeof(DateTime)) {
				val = DateTime.Parse(strVal, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
			} else if (fieldType == typeof(TimeSpan)) {
				val = TimeSpan.Parse(strVal);
			}

			return val;
		}

		/// <summary>
		/// Sets the frame's current field from text, so state.field must already be set by the
		/// caller.
		/// </summary>
		private void Assign(DeserializationState state, string strVal) 
		{
			Type fieldType = state.field.FieldType;
			object val = AssignValue(fieldType, strVal);
			state.field.SetValue(state.obj, val);
		}

		/// <summary>
		/// Sends a finished value where the current frame expects it, in this order: the list
		/// extender, the dictionary extender (the value must then be a DictionaryEntry), the
		/// current field, or else the frame's own obj. The last case is how the root frame receives
		/// the top-level object.
		/// </summary>
		private void Assign(DeserializationState state, object value) 
		{
			if (state.collectionExtender != null) {
				state.collectionExtender(value);
			} else if (state.dictionaryExtender != null) {
				DictionaryEntry entry = (DictionaryEntry)value;
				state.dictionaryExtender(entry.Key, entry.Value);
			} else if (state.field != null) {
				state.field.SetValue(state.obj, value);
			} else {
				state.obj = value;
			}
		}

		private void AssignEnum(object obj, string value) {
			// value__ is the field that holds an enum's underlying value. The integer is written
			// into the boxed instance from the factory, and that box is then used as the enum
			// value.
			obj.GetType().GetField("value__").SetValue(obj, int.Parse(value));
		}


		/// <summary>
		/// One frame exists per open element while Deserialize runs.
		/// </summary>
		private class DeserializationState
		{
			public object     obj;
			public Type       type;
			/// <summary>
			/// True while child elements name types, which holds for the root frame or a field that
			/// holds a collection or object. False while child elements name fields of obj.
			/// </summary>
			public bool       deserailizeClass;
			/// <summary>
			/// The field being filled at the moment; it is cleared after each assignment.
			/// </summary>
			public FieldInfo  field;
			/// <summary>
			/// The collection being built for the current field. For array fields this is an
			/// ArrayList.
			/// </summary>
			public object     collection;

			public delegate int  AddDelegate(object o);
			public AddDelegate   collectionExtender;
			public delegate void AddKeyValueDelegate(object key, object value);
			public AddKeyValueDelegate dictionaryExtender;
		};

		/// <summary>
		/// Reads one top-level element and returns the object built from it. The root frame stays
		/// in type-name mode and has no field, so the top-level value ends up in its obj.
		/// </summary>
		public virtual object Deserialize() 
		{
			Stack<DeserializationState> stack = new Stack<DeserializationState>();
			DeserializationState state = new DeserializationState();
			state.deserailizeClass = true;
			stack.Push(state);
			
			// ReadString, ReadEndElement and Skip already move the reader to the next node.
			// goToParent makes the loop handle that node rather than call Read again and skip it.
			bool goToParent = false;
			xmlReader.ResetState();
			while (goToParent || xmlReader.Read()) 
			{
				goToParent = false;
				state = stack.Peek();

				switch (xmlReader.NodeType) 
				{
				case XmlNodeType.Element:
					// Captured before the attributes are visited, because the reader can be left
					// on an attribute afterwards.
					bool isEmpty = xmlReader.IsEmptyElement;
					Type newType;
					if (state.deserailizeClass) 
					{
						object val;
						// Handles bare simple values such as <int>5</int>. An empty element is
						// parsed from "", so <string/> gives an empty string.
						if (internalTypeMap.TryGetValue(xmlReader.Name, out newType))
					    {
							val = AssignValue(newType, isEmpty ? "" : xmlReader.ReadString());
							Assign(state, val);
							if (!isEmpty) 
							{
								xmlReader.ReadEndElement();
								goToParent = true;
							}
							break;
						}

						newType = objectsFactory.GetType(xmlReader.Name);
						if (newType != null) 
						{
							object obj = objectsFactory.Construct(newType);
							if (obj == null) {
								Log.Warn("XmlDeserialize: Constructor for class \"" + newType + "\" canot be found.");
								if (xmlReader.IsEmptyElement) {
									break;
								} else {
									xmlReader.Skip();
									goToParent = true;
									break;
								}
							} 

							// An enum element's text is its integer value, for example
							// <Color>2</Color>.
							if (newType.IsEnum) {
								AssignEnum(obj, xmlReader.ReadString());
								Assign(state, obj);
								xmlReader.ReadEndElement();
								goToParent = true;
								break;
							}
						
							// From here on, child element names are fields of obj.
							DeserializationState nested = new DeserializationState();
							nested.obj = obj;
							nested.type = newType;
							nested.deserailizeClass = false;
							stack.Push(nested);

							// Attributes can set simple fields directly; attributes that name
							// non-simple fields are ignored.
							if (xmlReader.MoveToFirstAttribute()) {
								state = stack.Peek();
								do {
									FieldInfo fi = objectsFactory.ExtractField(state.type, xmlReader.Name);
									if (fi != null) {
										newType = fi.FieldType;
										state.field = fi;
										if (CanAssign(newType))
										{
											Assign(state, xmlReader.Value);
										}
										state.field = null;
									}
								} while (xmlReader.MoveToNextAttribute());
							}
						} 
						else
						{
							// Matches the <null></null> written by SerializeRec. The string cast
							// selects the overload that writes through state.field.
							if (xmlReader.Name == "null")
							{
								Assign(state, (string)null);
							}
							else
							{
								Log.Warn("XmlDeserialize: Class \"" + xmlReader.Name + "\" not found.");
							}
							if (!isEmpty) 
							{
								xmlReader.Skip();
							}
							goToParent = true;
							break;
						}
					} 
					else 
					{
						// Field mode: the element names a field of the object on top of the stack.
						FieldInfo fieldInfo = objectsFactory.ExtractField(state.type, xmlReader.Name);
						if (fieldInfo != null) 
						{
							newType = fieldInfo.FieldType;
							state.field = fieldInfo;
							if (CanAssign(newType))
							{
								// A null string field was written as an empty element, so it reads
								// back as "" rather than null.
								string strVal = isEmpty ? "" : xmlReader.ReadString();
								Assign(state, strVal);
								if (!isEmpty) 
								{
									xmlReader.ReadEndElement();
									goToParent = true;
								}
								state.field = null;
								break;
							}
							else
							{
								// For a non-simple field, the frame switches to type-name mode.
								// Each child element then becomes an item of the collection, or a
								// single object assigned to the field. The field's end element
								// switches the frame back.
								state.deserailizeClass = true;
								if (newType.IsArray)
							    {
									if (newType.BaseType == typeof(byte)) {
										Assign(state, xmlReader.ReadInnerXml());
									} else {
									    // Array items are gathered in an ArrayList and copied into
									    // a typed array when the field closes, because the count
									    // is not known in advance.
									    ArrayList list = new ArrayList();
									    state.collection = list;
									    state.collectionExtender = new DeserializationState.AddDelegate(list.Add);
								    }
								}
								else
							    {
									// IList is checked before IDictionary, so a type that
									// implements both is filled through Add(object).
									Type listInterface = newType.GetInterface("System.Collections.IList");
									if (listInterface == null)
							        {
										Type dictInterface = newType.GetInterface("System.Collections.IDictionary");
										if (dictInterface != null)
							            {
											ConstructorInfo listConstr = newType.GetConstructor(noTypes);
											if (listConstr != null)
							                {
												state.collection = listConstr.Invoke(noParams);
												MethodInfo listAdd = dictInterface.GetMethod("Add", new Type[]{typeof(object), typeof(object)});
												// Items for a dictionary must arrive as
												// DictionaryEntry values, because Assign unboxes
												// them.
												state.dictionaryExtender = (DeserializationState.AddKeyValueDelegate)Delegate.CreateDelegate(typeof(DeserializationState.AddKeyValueDelegate), state.collection, listAdd);
											} 
											else
							                {
												Log.Warn("XmlDeserialize: Type for class \"" + newType + "\" haven't construcor by default.");
											}
										}
									}
									else if (listInterface != null)
							        {
										ConstructorInfo listConstr = newType.GetConstructor(noTypes);
										if (listConstr != null)
							            {
											state.collection = listConstr.Invoke(noParams);
											MethodInfo listAdd = listInterface.GetMethod("Add", objTypeParam);
											state.collectionExtender = (DeserializationState.AddDelegate)Delegate.CreateDelegate(typeof(DeserializationState.AddDelegate), state.collection, listAdd);
										}
							            else
							            {
											Log.Warn("XmlDeserialize: Type for class \"" + newType + "\" haven't construcor by default.");
										}
									}
								}
							}
						} 
						else if (xmlReader.Name == "this")
						{
							// "this" holds the items of an enumerable object, written after its
							// fields. They are added straight into state.obj, which must implement
							// IList; the default constructor is only checked for, never called.
							Type type = state.type;
							Type listInterface = type.GetInterface("System.Collections.IList");
							if (listInterface != null)
					        {
								state.deserailizeClass = true;
								ConstructorInfo listConstr = type.GetConstructor(noTypes);
								if (listConstr != null)
					            {
									state.collection = state.obj;
									MethodInfo listAdd = listInterface.GetMethod("Add", objTypeParam);
									state.collectionExtender = (DeserializationState.AddDelegate)Delegate.CreateDelegate(typeof(DeserializationState.AddDelegate), state.collection, listAdd);
								} 
					            else
					            {
									Log.Warn("XmlDeserialize: Type for class \"" + type + "\" haven't construcor by default.");
								}
							} 
					        else 
					        {
								throw new Exception("is not collection");
							}
						} 
					    else
					    {
							// The unknown element and its children are skipped so that reading can
							// go on.
							Log.Warn("XmlDeserialize: Field \"" + xmlReader.Name + "\" not found.");
							if (xmlReader.IsEmptyElement) {
								break;
							} else {
								xmlReader.Skip();
								goToParent = true;
								break;
							}
						}
					}
					// An empty element for a new object or field has no end tag, so its end is
					// handled at once using the frame now on top.
					if (isEmpty) 
					{
						state = stack.Peek();
						goto case XmlNodeType.EndElement;
					}
					break;

				case XmlNodeType.EndElement:
					// Closing an object element pops its frame and hands the object to the parent
					// frame.
					if (!state.deserailizeClass) 
					{
						stack.Pop();
						Assign(stack.Peek(), state.obj);
					} 
					else 
					{
						// Closing a field stores the built collection in that field. For a single
						// nested object there is no collection, and Assign has already set the
						// field.
						if (state.collection != null) 
						{
							if (state.field != null)
							{
								if (!state.field.FieldType.IsArray) 
								{
									state.field.SetValue(state.obj, state.collection);
								} 
								else if (state.collection is IDictionary)
								{
									state.field.SetValue(state.obj, state.collection);
								}
								else
								{
									// Items read as <int> elements are Int32. For a long[] field,
									// ChangeType converts each one, because CopyTo would otherwise
									// fail on the type mismatch.
									ArrayList list = (ArrayList)state.collection;
									Type elemType = state.field.FieldType.GetElementType();
									Array arr = Array.CreateInstance(elemType, list.Count);
									for (int i = 0; i < list.Count; i++) 
									{
										if (list[i] != null && !elemType.IsInstanceOfType(list[i])) 
						                {
											list[i] = Convert.ChangeType(list[i], elemType);
										}
									}
									list.CopyTo(arr);
									state.field.SetValue(state.obj, arr);
								}
							}
							state.collection = null;
							state.collectionExtender = null;
						}
						state.field = null;
						// The frame returns to field mode, so the object's next child element is
						// read as a field.
						state.deserailizeClass = false;
					}
					break;
				}
				// Reading stops once the top-level element has closed.
				if (xmlReader.Depth == 0 && (xmlReader.NodeType == XmlNodeType.EndElement || (xmlReader.NodeType == XmlNodeType.Element && xmlReader.IsEmptyElement))) {
					break;
				}
			}
			state = stack.Pop();
			return state.obj;
		}

        /// <summary>
        /// Writes the whole graph, then flushes the shared writer.
        /// </summary>
        public virtual void Serialize(object obj) 
		{
			SerializeRec(obj);
			xmlWriter.Flush();
		}



        /// <summary>
        /// Reusable reflection argument arrays: no parameter types, a single object parameter, and
        /// no arguments.
        /// </summary>
        private static Type[] noTypes = new Type[0];
        private static Type[] objTypeParam = new Type[] { typeof(Object) };
        private static object[] noParams = new object[0];

		private void SerializeRec(object obj) 
		{
			// Written as <null></null>, which Deserialize recognises by that name.
			if (obj == null)
			{
				xmlWriter.WriteStartElement("null");
				xmlWriter.WriteFullEndElement();
				return;
			}
			Type type = obj.GetType();
			if (type.IsSubclassOf(typeof(Delegate)) ||type.IsInstanceOfType(typeof(Delegate)))
			{
				return;
			}
			// Simple values at this level get a wrapping element named after their type, so a
			// reader in type-name mode can tell what they are.
			if (CanAssign(type))
			{
				SerializeAssignableObject(obj, type, false);
				return;
			}

			// The factory must resolve this same name, which is the short type name unless
			// SerializedNameAttribute gives another.
			string xmlName = type.Name;
			object[] attrs = type.GetCustomAttributes(typeof(SerializedNameAttribute), false);
			if (attrs.Length != 0) {
				xmlName = ((SerializedNameAttribute)attrs[0]).Name;
			}
			xmlWriter.WriteStartElement(xmlName);
			Type currType = type;
			bool firstClass = true;
			// Walks the type and each base class up to object, writing only the fields declared on
			// each level. Each base class's fields are preceded by an XML comment with its name,
			// and Deserialize ignores comment nodes.
			do 
			{
				bool addComment = true;
				foreach (FieldInfo fi in currType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public)) 
				{
					if (addComment && !firstClass)
					{
						xmlWriter.WriteComment(currType.Name);
						addComment = false;
					}
					string fieldName = fi.Name;
					// NonSerializable drops the field, and SerializedName renames its element.
					ConductAttribute[] conductAttrs = (ConductAttribute[])fi.GetCustomAttributes(typeof(ConductAttribute), false);
					bool needSerialize = true;
					foreach (ConductAttribute attr in conductAttrs) 
					{
						if (attr is NonSerializableAttribute) 
						{
							needSerialize = false;
							break;
						}
						else if (attr is SerializedNameAttribute)
						{
							fieldName = ((SerializedNameAttribute)attr).Name;
						}
					}

					if (needSerialize && !typeof(Delegate).IsInstanceOfType(fi.FieldType))
					{
						object fieldValue = fi.GetValue(obj);
						if (fieldValue == null)
						{
							xmlWriter.WriteElementString(fieldName, string.Empty);
						}
						else
						{
							Type fieldType = fieldValue.GetType();
							if (!fieldType.IsSubclassOf(typeof(Delegate)) && !fieldType.IsInstanceOfType(typeof(Delegate)))
							{
								xmlWriter.WriteStartElement(fieldName);
								// A field declared as object keeps its type tag so that the reader
								// can pick the type. Otherwise the declared field type tells the
								// reader how to parse the bare text.
								if (fi.FieldType != typeof(object) && CanAssign(fieldType))
								{
									SerializeAssignableObject(fieldValue, fieldType, true);
								}
								else
								{
									// Enumerable fields other than strings are written as a
									// sequence of type-named items, which matches the collection
									// handling in Deserialize.
									Type listInterface = fieldType.GetInterface("System.Collections.IEnumerable");
									if (listInterface != null && fieldType != typeof(string))
									{
										IEnumerator e = ((IEnumerable)fieldValue).GetEnumerator();
										while (e.MoveNext()) 
										{
											SerializeRec(e.Current);
										}
									} 
									else 
									{
										SerializeRec(fieldValue);
									}
								}
								xmlWriter.WriteEndElement();
							}
						}
					}
				}
				firstClass = false;
				currType = currType.BaseType;
			} 
			while (currType != typeof(object));

			// If the object itself is enumerable, its items go under "this", after its fields.
			if (type.GetInterface("System.Collections.IEnumerable") != null) 
			{
				xmlWriter.WriteStartElement("this");
				
				IEnumerator e = ((IEnumerable)obj).GetEnumerator();
				while (e.MoveNext()) 
				{
					SerializeRec(e.Current);
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}


		/// <summary>
		/// With justValue true only text is written; with justValue false the value is wrapped in
		/// an element named after its kind.
		/// </summary>
		private void SerializeAssignableObject(object obj, Type type, bool justValue)
		{
			if (justValue)
			{
				if (type.IsEnum) 
				{
					xmlWriter.WriteString(((int)obj).ToString());
					return;
				}
				if (type == typeof(DateTime) || type == typeof(TimeSpan))
				{
					// DateTime uses the "o" round-trip format. A TimeSpan uses ToString, which
					// TimeSpan.Parse reads back.
					xmlWriter.WriteString(obj is DateTime ? ((DateTime)obj).ToString("o") : obj.ToString());
					return;
				}
				if (type == typeof(Guid))
				{
					// The braced form is accepted by the Guid constructor in AssignValue.
					xmlWriter.WriteString("{" + obj.ToString() + "}");
					return;
				}
				if (type == typeof(byte[]))
				{
					byte[] arr = (byte[])obj;
					char[] wr = new char[1];
					for (int i=0; i<arr.Length; i++) {
						// Example: {0x41, 0x0A} is written as "A&#xa;". 0x7F is within range, so
						// it is written as a character.
						if (arr[i] < 0x20 || arr[i] > 0x7F) {
							xmlWriter.WriteRaw("&#x" + arr[i].ToString("x") + ";");
						} else {
							wr[0] = (char)arr[i];
							xmlWriter.WriteChars(wr, 0, 1);
						}
					}
					return;
				}
				xmlWriter.WriteString(obj.ToString());
				return;
			}

			if (type.IsEnum) 
			{
				// The element is named after the enum's type, so the factory can resolve it and
				// AssignEnum can fill it.
				xmlWriter.WriteElementString(type.Name, ((int)obj).ToString());
				return;
			}
			if (type == typeof(DateTime))
			{
				xmlWriter.WriteElementString("date", ((DateTime)obj).ToString("o"));
				return;
			}
			if (type == typeof(TimeSpan))
			{
				xmlWriter.WriteElementString("timespan", obj.ToString());
				return;
			}
			if (type == typeof(Guid))
			{
				xmlWriter.WriteElementString("guid", "{" + obj.ToString() + "}");
				return;
			}
			if (type == typeof(byte[]))
			{
				byte[] arr = (byte[])obj;
				char[] wr = new char[1];
				for (int i=0; i<arr.Length; i++) {
					if (arr[i] < 0x20 || arr[i] > 0x7F) {
						xmlWriter.WriteRaw("&#x" + arr[i].ToString("x") + ";");
					} else {
						wr[0] = (char)arr[i];
						xmlWriter.WriteChars(wr, 0, 1);
					}
				}
				return;
			}
			if (type == typeof(string))
			{
				xmlWriter.WriteElementString("string", (string)obj);
				return;
			}
			// Every type that gets this far goes under the "int" name, whatever it actually is.
			xmlWriter.WriteElementString("int", obj.ToString());
		}
	}

	#endregion
}
