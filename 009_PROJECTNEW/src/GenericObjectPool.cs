/*
 * First-in, first-out pool: GetItem dequeues an idle item or asks CreateItem for a new one, and
 * ReturnItem enqueues without checking for duplicates. Subclasses must override CreateItem,
 * because the base version throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericObjectPool<T> where T : class
{    
    protected Queue<T> inactiveItemsList = new Queue<T>();

    protected T GetItem() 
    {
        if(inactiveItemsList.Count > 0)
            return inactiveItemsList.Dequeue();

        return CreateItem();
    }
    
    protected virtual T CreateItem()
    {
        throw new System.NotImplementedException("CreateItem() method not implemented in derived class");
    }

    protected void ReturnItem(T item)
    {
        inactiveItemsList.Enqueue(item);
    }

}
