/*
 * Keeps one process-wide set of chosen components, each added with a name, alias and formula.
 * Adds, name lookups by alias, removals and clears all go to a single RegressComponents store,
 * created on the first getInstance call.
 */
using System.Collections;

using TDMAccess;

namespace RegressCtlLib
{
	public class SelectedComponents
	{
		private static SelectedComponents _instance;

		private TDMAccess.RegressComponents selectedComponents;

		private SelectedComponents() 
		{
			selectedComponents = new RegressComponents();
		}

		public static SelectedComponents getInstance() 
		{ 
			if (_instance == null)
				_instance = new SelectedComponents ();
			return _instance;
		} 
		
		public void add(string name, string alias, string formula)
		{
			selectedComponents.addComponent(name, alias, formula);
		}

		public string getName(string alias) 
		{
			return selectedComponents.getCompName(alias);
		}
		public ArrayList toArrayList()
		{
			RegressComponent[] lst = selectedComponents.Components;
			ArrayList newList = new ArrayList();
			// Components can be null, and an empty list is returned then, so callers always get a
			// list.
			if (lst != null)
			{
				for (int i = 0; i < lst.Length; ++i)
				{
					newList.Add(lst[i]);
				}
			}
			return newList;
		}

		public void remove(string alais)
		{
			selectedComponents.removeComponent(alais);
		}

		public void clear()
		{
			selectedComponents.removeAllComponents();
		}
	}
}
