/*
 * Orders messages by ascending StartTime.
 */
using System.Collections.Generic;

public class TimedMessageComparer : IComparer<TimedMessage> {

	public int Compare(TimedMessage x, TimedMessage y){
		//Los menores van primero.
		
		if(x.StartTime < y.StartTime){
			return -1;
		}
		
		if(x.StartTime > y.StartTime){
			return 1;
		}
		
		// On equal times, messages that both need localization and share UseNextLine compare by
		// text; otherwise UseNextLine messages sort after the others.
		if(x.RequiresLocalization && y.RequiresLocalization && x.UseNextLine == y.UseNextLine){
			return string.Compare(x.Message, y.Message);
		}
		
		if(x.UseNextLine && !y.UseNextLine){
			return 1;
		}
		
		if(y.UseNextLine && !x.UseNextLine){
			return -1;
		}
		
		return 0;
	}
}
