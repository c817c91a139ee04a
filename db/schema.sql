-- Cloud save of DataBaseManager: one row per Facebook user, one row per user and world of level stars.
CREATE TABLE IF NOT EXISTS users (
    id INT AUTO_INCREMENT PRIMARY KEY,
    facebook_id VARCHAR(64) NOT NULL UNIQUE,
    coins INT NOT NULL DEFAULT 0,
    diamonds INT NOT NULL DEFAULT 0,
    hearts INT NOT NULL DEFAULT 0,
    max_hearts INT NOT NULL DEFAULT 0,
    super_shots INT NOT NULL DEFAULT 0,
    ads_off TINYINT NOT NULL DEFAULT 0,
    equipment TEXT NULL,
    current_mission INT NOT NULL DEFAULT 0,
    current_counter INT NOT NULL DEFAULT 0,
    skill INT NOT NULL DEFAULT 0,
    total_shoots INT NOT NULL DEFAULT 0,
    total_goals INT NOT NULL DEFAULT 0,
    top_corner_goals INT NOT NULL DEFAULT 0,
    pole_hits INT NOT NULL DEFAULT 0,
    best_goal_streak INT NOT NULL DEFAULT 0,
    max_dist_goal INT NOT NULL DEFAULT 0,
    super_shots_done INT NOT NULL DEFAULT 0,
    max_world INT NOT NULL DEFAULT 0,
    max_level INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS levels (
    user_id INT NOT NULL,
    world INT NOT NULL,
    stars TEXT NOT NULL,
    PRIMARY KEY (user_id, world),
    FOREIGN KEY (user_id) REFERENCES users(id) ON DELETE CASCADE
);
