/*
 * Message types that write their values at construction, in argument order, through the Add method
 * of IxsalinMessageBase. IxsalinMessageCustom instead appends one value per AddData call, and
 * IxsalinMessageArray writes a whole array with AddList. The write order is the order that a
 * receiver's MultiRead type parameters must follow.
 */
namespace Ixsalin.Core
{
	public class IxsalinMessage<T1, T2>
		: IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2) 
			: base(classID, methodID)
		{
			Add(t1);
			Add(t2);
		}
	}

	public class IxsalinMessage<T1, T2, T3>
		: IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3)
			: base(classID, methodID)
		{
			Add( t1 );
			Add( t2 );
			Add( t3 );
		}
	}

	public class IxsalinMessage<T1, T2, T3, T4>
		: IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3, T4 t4)
			: base(classID, methodID)
		{
			Add( t1 );
			Add( t2 );
			Add( t3 );
			Add( t4 );
		}
	}

	public class IxsalinMessage<T1, T2, T3, T4, T5>
		: IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
			: base(classID, methodID)
		{
			Add( t1 );
			Add( t2 );
			Add( t3 );
			Add( t4 );
			Add( t5 );
		}
	}

	public class IxsalinMessageCustom
		: IxsalinMessageBase
	{
		public IxsalinMessageCustom(int classID, int methodID)
			: base(classID, methodID)
		{
		}

		/// <summary>
		/// Each call appends after the data already added, so the order of calls fixes the payload
		/// layout.
		/// </summary>
		public void AddData<T>(T t )
		{
			Add( t );
		}
	}

	public class IxsalinMessageArray<T>
		: IxsalinMessageBase
	{
		public IxsalinMessageArray(int classID, int methodID, IArray<T> array)
			: base(classID, methodID)
		{
			AddList( array );
		}
	}
}
