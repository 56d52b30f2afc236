using UnityEngine;

/// <summary>
/// Forward crossing of a line: the front wheels cross LinePlane before the rear ones, and every
/// wheel must be inside CylindersArea on the first frame it counts as passed.
/// </summary>
public class StartFinishLineObstacle : BaseObstacleObject
{
    /// <summary>
    /// Each BetweenCylinders flag means that wheel's current crossing has already been checked. It
    /// is cleared whenever the wheel is behind the plane, so a new crossing is checked again.
    /// </summary>
    protected bool frontLeftPassed;
    protected bool frontLeftBetweenCylinders;
    protected bool frontRightPassed;
    protected bool frontRightBetweenCylinders;
    protected bool rearLeftPassed;
    protected bool rearLeftBetweenCylinders;
    protected bool rearRightPassed;
    protected bool rearRightBetweenCylinders;
    
    public SlalomPlane LinePlane;
    
    public Collider CylindersArea;
    
    #region Unity Methods
    protected override void Start() {
        base.Start();
    }
    #endregion	
    
    #region protected Methods	
    /// <summary>
    /// Every disqualification returns at once, so one frame raises at most one. Passed means on or
    /// in front of the plane (&gt;= 0).
    /// </summary>
    protected void doObstacle() {
        // Obtenemos la posición que pasan cada rueda respecto al plano de la línea verde
        frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position)>=0.0f;
        frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position)>=0.0f;
        rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position)>=0.0f;
        rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position)>=0.0f;
        
        // Rueda frontal izquierda
        if( !frontLeftPassed ) {
            frontLeftBetweenCylinders = false;
            // A front wheel still behind while either rear wheel is across means the rear reached
            // the line first.
            if( rearLeftPassed || rearRightPassed ) 
            { 
                print("Disqualified, rear wheels before front. CASE (2)");
                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_REAR_WHEELS_BEFORE"));return;
            }
        }
        else {			
            // Only the first frame of a crossing is tested. After that the wheel may leave the
            // cylinder area without penalty.
            if(!frontLeftBetweenCylinders)
            {
                // Comprobamos si la rueda está dentro de los cilindros
                frontLeftBetweenCylinders = this.isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft));
                if(!frontLeftBetweenCylinders)
                {
                    print ("Disqualified, you have to pass between the cylinders. CASE (4)");
                    disqualified(GameManager.Instance.GetLocalizedText("NO_BETWEEN_CYLINDERS"));return;
                }
            }
        }
        
        // Rueda frontal derecha
        if( !frontRightPassed ) { 
            frontRightBetweenCylinders = false;
            if( rearLeftPassed || rearRightPassed ) 
            { 
                print("Disqualified, rear wheels before front. CASE (2)");
                disqualified(GameManager.Instance.GetLocalizedText("REAR_WHEELS_BEFORE"));return;
            }
        }
        else {			
            if(!frontRightBetweenCylinders)
            {
                // Comprobamos si la rueda está dentro de los cilindros
                frontRightBetweenCylinders = this.isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight));
                if(!frontRightBetweenCylinders)
                {
                    print ("Disqualified, you have to pass between the cylinders. CASE (4)");
                    disqualified(GameManager.Instance.GetLocalizedText("NO_BETWEEN_CYLINDERS"));return;
                }
            }
        }
        
        
        // Comprobamos si la rueda trasera izquierda está delante de alguna rueda delantera
        // eso significaría que está de lado por delante de ellas
        if(rearLeftPassed) {
            // A rear wheel across requires both front wheels across.
            if( !frontLeftPassed || !frontRightPassed ) 
            { 
                print("Disqualified, rear wheel has passed but the front ones not. CASE (3)");
                disqualified(GameManager.Instance.GetLocalizedText("NO_FRONT_WHEELS_PASSED"));return;
            }
            else {
                if(!rearLeftBetweenCylinders)
                {
                    // Comprobamos si la rueda está dentro de los cilindros
                    rearLeftBetweenCylinders = this.isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft));
                    if(!rearLeftBetweenCylinders)
                    {
                        print ("Disqualified, you have to pass between the cylinders. CASE (4)");
                        disqualified(GameManager.Instance.GetLocalizedText("NO_BETWEEN_CYLINDERS"));return;
                    }
                }
            }
        } else {
            // Asegurarse de que si se vuelve a la posición inicial se forzará al 
            // usuario a pasar de nuevo entre los cilindros!
            rearLeftBetweenCylinders = false;
        } 
        
        
        // Comprobamos si la rueda trasera derecha está delante de alguna rueda delantera
        // eso significaría que está de lado por delante de ellas
        if(rearRightPassed) {
            if( !frontLeftPassed || !frontRightPassed ) 
            { 
                print("Disqualified, rear wheel has passed but the front ones not. CASE (3)");
                disqualified(GameManager.Instance.GetLocalizedText("NO_FRONT_WHEELS_PASSED"));return;
            }
            else {
                if(!rearRightBetweenCylinders)
                {
                    // Comprobamos si la rueda está dentro de los cilindros
                    rearRightBetweenCylinders = this.isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight));
                    if(!rearRightBetweenCylinders)
                    {
                        print ("Disqualified, you have to pass between the cylinders. CASE (4)");
                        disqualified(GameManager.Instance.GetLocalizedText("NO_BETWEEN_CYLINDERS"));return;
                    }
                }
            }
        } else {
            // Asegurarse de que si se vuelve a la posición inicial se forzará al 
            // usuario a pasar de nuevo entre los cilindros!
            rearRightBetweenCylinders = false;
        }
        
        
        // Si han pasado todas las ruedas todo ha ido correctamente, finalizamos la tarea
        if(frontLeftPassed && frontRightPassed && rearLeftPassed && rearRightPassed) {
            // The exact type is compared, so only a StartLineObstacle itself has its false starts
            // cleared, not a subclass.
            print ("all wheels have passed, finishing the obstacle");	
            this.ChangeState(ObstacleHighLevelStates.FinishingObstacle);
            if( this.GetType() == typeof(StartLineObstacle) ) {
                (this as StartLineObstacle).falseStarts = 0;
            }
        }
        else {
            print ("State: Front Left->" + frontLeftPassed + " Front Right->" + frontRightPassed + " Rear Left->" + rearLeftPassed + " Rear Right->" + rearRightPassed);
        }
    }
    
    /// <summary>
    /// The test uses the world-space axis-aligned bounds of the collider, not its exact shape.
    /// </summary>
    protected bool isInside(GameObject wheel) {
        return CylindersArea.bounds.Contains(wheel.transform.position);
    }
    
    /// <summary>
    /// Any direction but Backward starts the obstacle, including Stopped. The front flags are
    /// seeded here, and doObstacle recomputes all four on each LateUpdate.
    /// </summary>
    protected override void EnterLine_OnCollide (TriggerLine sender, GameObject collidedObject)
    {
        base.EnterLine_OnCollide (sender, collidedObject);
        
        // Player can enter only in ObstacleHighLevelStates.Inside state...
        if(this.currentState == ObstacleHighLevelStates.Inside) {
            // Player needs same sense MOVE FORWARD of players wheelchair ***						
            if(PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.Backward) {
                print ("Doing obstacle...");
                frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position)>=0.0f; 
                frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position)>=0.0f;
                
                this.ChangeState(ObstacleHighLevelStates.DoingObstacle);
            } else {
                print ("Disqualified, you have to do this obstacle in the same sense of the march, CASE (1)");
                disqualified(GameManager.Instance.GetLocalizedText("NO_SAME_MATCH_SENSE"));
            }
        }
    }
    
    #endregion
}
