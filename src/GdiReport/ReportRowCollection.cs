/*
 * Typed list of report rows built on CollectionBase, with a matching typed enumerator. Add ignores
 * a row already present by reference, and in that case returns Count instead of an index.
 */
using System;
using System.Collections;

namespace Pelvafen.GdiReport
{
	public class ReportRowCollection:CollectionBase
	{
		public ReportRow this[int index]
		{
			get{return (ReportRow) List[index];}
			set{List[index] = value;}
		}

		public ReportRowCollection()
		{
		}

		public int Add(ReportRow x)
		{
			if (!Contains(x))
				return List.Add(x);
			else
				return this.Count;
		}
 
		/// <summary>
		/// Compares by reference, so a separate row with equal contents counts as absent.
		/// </summary>
		public bool Contains(ReportRow x)
		{
			foreach(ReportRow item in this)
				if (item == x)
					return true;

			return false;
        }

        public int IndexOf(ReportRow x)
		{
			return List.IndexOf(x);
		}

        public void Insert( int index, ReportRow x )
		{
			List.Insert(index, x);
		}

      
  

        public void Remove(ReportRow x) 
		{
			List.Remove(x);
		}

		public new ReportRowEnumerator GetEnumerator()
		{
			return new ReportRowEnumerator(this);
		}

	}

	public class ReportRowEnumerator:EnumeratorBase
	{
		public ReportRowEnumerator(ReportRowCollection col):base(col)
		{

		}

		public new ReportRow Current
		{
			get{return (ReportRow) base.Current;}
		}

	}
}
