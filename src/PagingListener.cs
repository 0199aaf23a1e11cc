/*
 * Callback notified with the current page and total page count when a page changes.
 */
using UnityEngine;

public interface PagingListener
{
	void onPageChanged(int currentPage, int allPages);
}
