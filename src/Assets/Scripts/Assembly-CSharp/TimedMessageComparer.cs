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
		
		if(x.RequiresLocalization && y.RequiresLocalization){
			return string.Compare(x.Message, y.Message);
		}
		
		if(x.UseNextLine){
			return 1;
		}
		
		if(y.UseNextLine){
			return -1;
		}
		
		return 0;
	}
}
