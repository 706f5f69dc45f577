/*
 * Walks any CollectionBase by index through its IList view. The cursor starts at -1, so the first
 * MoveNext selects element 0. Current returns the last element fetched, which is null before the
 * first MoveNext and after Reset.
 */
using System;
using System.Collections;

namespace Pelvafen
{
public class EnumeratorBase : IEnumerator 
{ 
	private CollectionBase collection;
	private object curr;
	private int cursor;            // Enumerators are positioned before the first element
	public EnumeratorBase(CollectionBase col)    // until the first MoveNext() call.
	{ 
		collection = col;
		cursor = -1; 
	} 

	public virtual void Reset() 
	{ 
		cursor = -1;
		curr	 = null;
	} 

	protected object Current 
	{ 
		get {return(curr);}
	} 

	object IEnumerator.Current 
	{ 
		get {return(Current);} 
	} 

	public bool MoveNext() 
	{ 
		cursor++;
		if (cursor < collection.Count)
		{
			curr = ((IList)collection)[cursor];
			return(true);
		}
		else
			return(false);
	} 
} 

}
