/*
 * Keeps one lazily created instance per type argument: CreateInstance builds it once, Instance
 * reads it, DestroyInstance clears it.
 */
namespace Amazing
{
	public class Singleton<T> where T : class ,new()
	{
		private static T _instance;
	
		protected Singleton()
		{
		}
	
		public static T Instance
		{
			get
			{
				return _instance; 
			}
		}
		 
		public static T CreateInstance()
		{
			if( _instance == null )
			{
				_instance = new T() ;
			}
	
			return _instance ;
		}
		
		public void DestroyInstance()
		{
			_instance = null ;
		}
	}
}
