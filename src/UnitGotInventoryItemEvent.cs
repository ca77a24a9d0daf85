/*
 * Network message registered under type 33044, reporting that a unit got an inventory item, with a
 * template ID, an index and a count.
 */
using System;
using CommonAI.Zone.Instance;
using CommonLang.IO;
using CommonLang.IO.Attribute;

namespace CommonAI.Zone
{
	[MessageType(33044)]
	public class UnitGotInventoryItemEvent : ObjectEvent, ActorMessage
	{
		public int ItemTemplateID;
		public int Index;
		public int Count;
		
		public UnitGotInventoryItemEvent()
		{
		}

		public UnitGotInventoryItemEvent(int unit_id,int itemID,int index,int count) 
			: base(unit_id)
		{
			ItemTemplateID = itemID;
			Index = index;
			Count = count;
		}

		public override void WriteExternal(IOutputStream output)
		{
			base.WriteExternal(output);
			
			// These are written as three signed 32-bit values after the base fields, and
			// ReadExternal must read them back in the same order.
			output.PutS32(ItemTemplateID);
			output.PutS32(Index);
			output.PutS32(Count);
		}

		public override void ReadExternal(IInputStream input)
		{
			base.ReadExternal(input);
			
			ItemTemplateID = input.GetS32();
			Index = input.GetS32();
			Count = input.GetS32();
		}
	}
}
