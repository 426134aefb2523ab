/// <summary>
/// Names eighteen path tile pieces: nine bottom pieces (0–8) and nine top pieces (9–17), each group
/// ending in an empty slot, so matching bottom and top pieces differ by nine.
/// </summary>
public enum BurgPath
{	
	PathBottomLeftCorner,					//0
	PathBottomRightCorner,					//1
	PathBottomLeftInnerCorner,				//2
	PathBottomRightInnerCorner,				//3
	PathBottomLeftHoriz,					//4
	PathBottomRightHoriz,					//5
	PathBottomLeftVert,						//6
	PathBottomRightVert,					//7
	Empty1,									//8
	PathTopLeftCorner,						//9
	PathTopRightCorner,						//10
	PathTopLeftInnerCorner,					//11
	PathTopRightInnerCorner,				//12
	PathTopLeftHoriz,						//13
	PathTopRightHoriz,						//14
	PathTopLeftVert,						//15
	PathTopRightVert,						//16
	Empty2,									//17
		
}
