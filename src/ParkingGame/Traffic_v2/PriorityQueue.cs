/*
 * Min-priority queue of TrafficLineGroup ordered by AStarCost, kept as a binary heap in a list.
 * Index arithmetic is 1-based: node i lives at heap[i - 1], and its children are nodes 2i and 2i +
 * 1. Heapify sifts a node down, Insert sifts a new one up, and the constructor heapifies a
 * starting set in one pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{	
	public class PriorityQueue
	{
		public List<TrafficLineGroup> heap = new List<TrafficLineGroup>();

		public PriorityQueue(List<TrafficLineGroup> startingSet)
		{
			if (startingSet != null)
			{
				heap.AddRange(startingSet);
				BuildHeap();
			}
		}
      
		public PriorityQueue()
		{
			
		}

		public void Clear()
		{
			heap.Clear();
		}

		public void Heapify(int i)
		{
			int smallest;

			// For i = 1 this compares heap[0] with its children at heap[1] and heap[2]; the bounds
			// checks skip missing children.
			if (2 * i <= heap.Count && heap[2 * i - 1].AStarCost < heap[i - 1].AStarCost)
			{
				smallest = 2 * i;
			}
			else
			{
				smallest = i;
			}

			if (2 * i + 1 <= heap.Count && heap[2 * i - 1 + 1].AStarCost < heap[smallest - 1].AStarCost)
			{
				smallest = 2 * i + 1;
			}
			
			if (smallest != i)
			{
				TrafficLineGroup temp = heap[i - 1];
				heap[i - 1] = heap[smallest - 1];
				heap[smallest - 1] = temp;
				// Recurses on the slot that received the costlier element until neither child is
				// cheaper.
				Heapify(smallest);
			}
		}

		public void BuildHeap()
		{
			// Calls Heapify for nodes Count down to 1.
			for (int i = (heap.Count - 1); i >= 0; i--)
			  Heapify(i + 1);
		}

		public void Insert(TrafficLineGroup element)
		{
			heap.Add(element);

			// Example: adding a fifth element starts at node 5 and compares it with its parent,
			// node 2 at heap[1], swapping while it is cheaper.
			for (int i = heap.Count; ((i > 1) && (heap[i - 1].AStarCost < heap[i / 2 - 1].AStarCost)); i = (i / 2))
			{
				TrafficLineGroup temp = heap[i - 1];
				heap[i - 1] = heap[i / 2 - 1];
				heap[i / 2 - 1] = temp;
			}
		}

		public TrafficLineGroup RemoveRoot()
		{
			// Throws on an empty queue, because heap[0] is read before any check.
			TrafficLineGroup root = heap[0];

			heap.RemoveAt(0);
			if (heap.Count > 1)
			{
				// Moves the last element to the front before sifting it down.
				heap.Insert(0, heap[heap.Count - 1]);
				heap.RemoveAt((heap.Count - 1));
				Heapify(1);

			}
			
			return root;
		}

		public void PrintHeap()
		{
			if (heap.Count == 0)
				return;
			
			// Debug aid: logs every cost and whether the front element holds the minimum.
			var minCost = 10000000000f;
			var costsText = string.Empty;
			for (int i = 0; i < heap.Count; i++)
			{
				costsText += heap[i].AStarCost + " ; " ;
				if (minCost > heap[i].AStarCost)
				{
					minCost = heap[i].AStarCost;
				}
			}
			
			Debug.Log(costsText);
			Debug.Log((minCost == heap[0].AStarCost) + "    " + minCost +string.Empty) ;
		}
	}
}
