// Sample mix listed by api/mixes/menu: a blue cube in front of the viewer, turned each frame by a thetamix behaviour.
var cube;
var startedAt;
var reported = false;

function setup() {
    log("sample: setup");
    cube = createCube("SampleCube", newVector(0, 0, 2), newVector(0, 0, 0), newVector(0.3, 0.3, 0.3));
    setColor(cube, newColor(0.2, 0.5, 1, 1));
    behave(cube, function (state) {
        rotate(cube, 0, 90 * delta(), 0);
    });
}

function start() {
    startedAt = now();
    log("sample: start");
}

function update(t, camera) {
    if (!reported && t - startedAt > 1) {
        reported = true;
        log("sample: update, cube turned to " + Math.round(cube.transform.eulerAngles.y) + " degrees");
    }
}
