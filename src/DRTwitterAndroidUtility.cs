/*
 * Every method has an empty body, and IsLoggedIn always returns false, so calls on this class have
 * no effect.
 */
using UnityEngine;
using Prime31;


public class DRTwitterAndroidUtility{

	public DRTwitterAndroidUtility(){}

	public void InitializeTwitter(){
	}

	public void LoginTwitter(){
	}

	public void LogoutTwitter(){
	}

	public bool IsLoggedIn(){
		return false;
	}

	public void PostStatusUpdate( string message ){
	}

	public void PostUpdateWithImage( string message, string imageName ){
	}

	public void GetHomeTimeline(){
	}

	public void GetFollowers(){
	}

	public void GetUserRelationship( string sourceScreenName, string targetScreenName ){
	}

	public void FollowTargetUser( string targetScreenName, bool isFavorite ){
	}
}
