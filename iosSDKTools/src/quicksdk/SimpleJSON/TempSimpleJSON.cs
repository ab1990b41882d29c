/*
 * Holds minimal SimpleJSON pieces. JSON.Parse delegates to JSONNode.Parse, and JSONData is a leaf
 * node that keeps every value as a string. It prints that string as quoted, escaped text and
 * writes it to a binary stream behind a type tag.
 */
using System.IO;

namespace quicksdk.SimpleJSON
{
	// ReSharper disable once InconsistentNaming
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}


	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData)
		{
			this.m_Data = aData;
		}

		public JSONData(float aData)
		{
			this.AsFloat = aData;
		}

		public JSONData(double aData)
		{
			this.AsDouble = aData;
		}

		public JSONData(bool aData)
		{
			this.AsBool = aData;
		}

		public JSONData(int aData)
		{
			this.AsInt = aData;
		}

		public override string Value
		{
			get
			{
				return this.m_Data;
			}
			set
			{
				this.m_Data = value;
			}
		}

		public override string ToString()
		{
			return "\"" + quicksdk.SimpleJSON.JSONNode.Escape(m_Data) + "\"";
		}

		/// <summary>
		/// aPrefix is ignored, so a leaf prints the same at any depth, and numbers and booleans are
		/// quoted too.
		/// </summary>
		public override string ToString(string aPrefix)
		{
			return "\"" + quicksdk.SimpleJSON.JSONNode.Escape(m_Data) + "\"";
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			// Tries int, float, double and bool in that order, and picks the first whose setter on
			// a scratch node reproduces m_Data exactly. If none does, it writes the Value tag
			// followed by the raw string.
			var tmp = new JSONData(string.Empty);

			tmp.AsInt = this.AsInt;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.IntValue);
				aWriter.Write(this.AsInt);
				return;
			}

			tmp.AsFloat = this.AsFloat;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.FloatValue);
				aWriter.Write(this.AsFloat);
				return;
			}

			tmp.AsDouble = this.AsDouble;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.DoubleValue);
				aWriter.Write(this.AsDouble);
				return;
			}

			tmp.AsBool = this.AsBool;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.BoolValue);
				aWriter.Write(this.AsBool);
				return;
			}

			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(this.m_Data);
		}
	} // End of JSONData

}
