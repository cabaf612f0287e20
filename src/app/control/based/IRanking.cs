/*
 * Read-only view of one ranking entry: the user, whether it is the current user, name, rank,
 * score, profile and card data, emblem group, subscriptions, special and super flags, and update
 * time.
 */
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.account;
using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control.based {
	public interface IRanking {
		User							User{get;}
		bool							IsMe{get;}
		String							Name{get;}
		Int64							Rank{get;}
		Int32							Score{get;}
		Int16							ProfileArtistCode{get;}
		InventoryControl.CardItem		CardItem{get;}
		Int16							EmblemGroupCode{get;}
		List<UserSubscribe>				SubscribeList{get;}
		Boolean							IsSpecial{get;}
		Boolean							IsSuper{get;}
		DateTime						UpdatedTime{get;}
	}
}
