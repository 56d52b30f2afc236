/*
 * Plain holder that pairs an integer index with a description string. The constructor sets both,
 * and either can be changed afterwards.
 */
using System;

public class ItemListVariableCourse
{
	private int index;
	public int Index
	{
		get { return this.index; }
		set { this.index = value; }
	}
	
	private string description;
	public string Description
	{
		get { return this.description; }
		set { this.description = value; }
	}
	
	public ItemListVariableCourse (int newIndex, string newDescription)
	{
		this.Index = newIndex;
		this.Description = newDescription;
	}
}
