using System;
using System.Collections;

namespace Pelvafen.GdiReport
{
public class ReportCellCollection : CollectionBase
{
	 // This is the Item property, which enables the class   
	 // to expose  an array-like syntax. Because the Item    
	 // property takes an integer  as an index value, the   
	 // compiler recognizes the class as a collection.    

	 public ReportCell this[int index]     
	 {      
			get { return((ReportCell) List[index]);  }
			set { List[index] = value;		}   
	 }

	 // Constructor (not strictly necessary, but shows that this     
	 // collection  class is defined specifically to hold ReportCell     
	 // objects.

	 public ReportCellCollection()	{} 

	 /// <summary>
	 /// A cell already present is not added again and Count is returned instead of its index.
	 /// Insert skips this check.
	 /// </summary>
	 public int Add(ReportCell x)
	 {
			if (!Contains(x))
				return(List.Add(x));
			else
				return(Count);
	 }

	 public bool Contains(ReportCell x)
	 {
		 // Linear scan with ==, so each Add costs time in proportion to Count.
		 foreach(ReportCell w in this)
			 if (w == x)
				 return(true);
		 return(false); 
	 }

	 public int IndexOf(ReportCell x)
	 {
			return(List.IndexOf(x));
	 }

	 public void Insert(int index, ReportCell x)
	 {
			List.Insert(index, x);
	 }

	 public void Remove(ReportCell x)
	 {
			List.Remove(x);
	 }

	 // Custom enumerator (not necessary, but it demonstrates how you    
	 // could define a strong-typed enumerator for your collection).

	 public new ReportCellEnumerator GetEnumerator()
	 {	
		 return(new ReportCellEnumerator(this));
	 }
}

/// <summary>
/// Typed enumerator so foreach yields ReportCell without casts.
/// </summary>
public class ReportCellEnumerator : EnumeratorBase
{
	public ReportCellEnumerator(ReportCellCollection col) : base(col)  {}
	public new ReportCell Current   { get { return((ReportCell)base.Current); } } 
}

}
